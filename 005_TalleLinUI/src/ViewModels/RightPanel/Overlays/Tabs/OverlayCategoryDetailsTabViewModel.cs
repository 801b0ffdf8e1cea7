/*
 * Tab that owns a category details view model only while it is shown. Each navigation to it builds
 * a new one through the factory, and each navigation away disposes it.
 */
using TalleLin.Core.Overlays.Models;
using TalleLin.UI.ViewModels.LeftPanel.Base;
using TalleLin.UI.ViewModels.RightPanel.Overlays.Base;
using TalleLin.UI.ViewModels.RightPanel.Overlays.Factories;

namespace TalleLin.UI.ViewModels.RightPanel.Overlays.Tabs
{
    internal class OverlayCategoryDetailsTabViewModel : BaseLayersTabContent
    {
        private readonly IOverlayCategoryModel _categoryModel;
        private readonly OverlayCategoryDetailsViewModelsFactory _detailsFactory;
        private BaseOverlayCategoryViewModel _detailsViewModel;

        public BaseOverlayCategoryViewModel DetailsViewModel
        {
            get => _detailsViewModel;
            private set => SetProperty(ref _detailsViewModel, value);
        }

        public OverlayCategoryDetailsTabViewModel(IOverlayCategoryModel categoryModel,
                                              OverlayCategoryDetailsViewModelsFactory detailsFactory)
        {
            _categoryModel = categoryModel;
            _detailsFactory = detailsFactory;
        }

        public override void OnNavigateTo()
        {
            // Builds a new instance on every call, even if one is still held; disposal happens
            // only in OnNavigateFrom.
            DetailsViewModel = _detailsFactory.CreateOverlayCategoryTab(_categoryModel);
            base.OnNavigateTo();
        }
        public override void OnNavigateFrom()
        {
            DetailsViewModel?.Dispose();
            // Sets the field rather than the property, so bindings get no change notification
            // until the next assignment through DetailsViewModel.
            _detailsViewModel = null;
            base.OnNavigateFrom();
        }
    }
}
