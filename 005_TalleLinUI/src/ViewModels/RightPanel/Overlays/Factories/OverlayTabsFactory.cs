using TalleLin.Core.Overlays.Models;
using TalleLin.UI.ViewModels.LeftPanel.Base;
using TalleLin.UI.ViewModels.RightPanel.Overlays.Tabs;

namespace TalleLin.UI.ViewModels.RightPanel.Overlays.Factories
{
    /// <summary>
    /// Builds a category's details tab: purchased and membership categories, which come in packs,
    /// keep their details across navigations; the others rebuild them each time.
    /// </summary>
    public class OverlayTabsFactory
    {
        private readonly OverlayCategoryDetailsViewModelsFactory _detailsFactory;

        public OverlayTabsFactory(OverlayCategoryDetailsViewModelsFactory detailsFactory)
        {
            _detailsFactory = detailsFactory;
        }

        public BaseLayersTabContent CreateCategoryDetailsTab(IOverlayCategoryModel categoryModel)
        {
            return categoryModel.OverlayType switch
            {
                OverlayType.Purchased or OverlayType.XMembership => new OverlayCategoryDetailsByPackTabViewModel(categoryModel, _detailsFactory),
                _ => new OverlayCategoryDetailsTabViewModel(categoryModel, _detailsFactory),
            };
        }
    }
}
