/*
 * Tab that builds a category details view model through the factory when navigated to, and
 * disposes and drops it when navigated away. Unlike the plain details tab, a navigation that finds
 * a details view model already present keeps it and skips base.OnNavigateTo.
 */
using TalleLin.Core.Overlays.Models;
using TalleLin.UI.ViewModels.LeftPanel.Base;
using TalleLin.UI.ViewModels.RightPanel.Overlays.Base;
using TalleLin.UI.ViewModels.RightPanel.Overlays.Factories;
namespace TalleLin.UI.ViewModels.RightPanel.Overlays.Tabs
{
    internal class OverlayCategoryDetailsByPackTabViewModel : BaseLayersTabContent 
    {
        private readonly IOverlayCategoryModel _categoryModel;
        private readonly OverlayCategoryDetailsViewModelsFactory _detailsFactory;
        private BaseOverlayCategoryViewModel _detailsViewModel;
        public BaseOverlayCategoryViewModel DetailsViewModel
        {
            get => _detailsViewModel;
            private set => SetProperty(ref _detailsViewModel, value);
        }

        public OverlayCategoryDetailsByPackTabViewModel(IOverlayCategoryModel categoryModel,
                                                        OverlayCategoryDetailsViewModelsFactory detailsFactory) 
        {
            _categoryModel = categoryModel;
            _detailsFactory = detailsFactory;
        }
        public override void OnNavigateTo()
        {
            if (DetailsViewModel == null)
            {
                DetailsViewModel = _detailsFactory.CreateOverlayCategoryTab(_categoryModel);

                // Reached only when a new details view model was just created; a repeated
                // navigation does nothing at all.
                base.OnNavigateTo();
            }
        }
        public override void OnNavigateFrom()
        {
            DetailsViewModel?.Dispose();
            // Clears the backing field directly, so no change is raised; the next OnNavigateTo
            // sees null and builds a fresh instance.
            _detailsViewModel = null;
            base.OnNavigateFrom();
        }
    }
}
