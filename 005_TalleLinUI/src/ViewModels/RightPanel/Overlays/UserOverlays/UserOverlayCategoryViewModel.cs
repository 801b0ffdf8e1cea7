/*
 * Category view model for user overlays in the see-all layout. It forwards the navigator, the tabs
 * factory and the view model factory to SeeAllOverlayCategoryViewModel. It also prepends one
 * add-new item, built from the overlays loader in the constructor, to the children the base
 * creates.
 */
using TalleLin.Core.Overlays.Loaders;
using TalleLin.Core.Overlays.Models;
using TalleLin.UI.ViewModels.RightPanel.Overlays.Base;
using TalleLin.UI.ViewModels.RightPanel.Overlays.Factories;
using TalleLin.UI.ViewModels.RightPanel.Templates.Navigation;
using Common.Infrastructure.Extensions;
using Prism.Events;
using System.Collections.Generic;
using System.Linq;
using System;
namespace TalleLin.UI.ViewModels.RightPanel.Overlays.UserOverlays
{
    internal class UserOverlayCategoryViewModel : SeeAllOverlayCategoryViewModel
    {
        private readonly AddNewOverlayViewModel _addNewOverlayViewModel;
        public UserOverlayCategoryViewModel(IOverlayCategoryModel categoryModel,
                                            OverlayTabsFactory categoryDetailsFactory,
                                            ILayersTabNavigator overlaysNavigator,
                                            OverlayViewModelsFactory overlayViewModelsFactory,
                                            IOverlaysLoader overlaysLoader,
                                            IEventAggregator eventAggregator)
            : base(categoryModel, overlayViewModelsFactory, overlaysNavigator, categoryDetailsFactory, eventAggregator)
        {
            _addNewOverlayViewModel = new AddNewOverlayViewModel(overlaysLoader);
        }
        protected override IEnumerable<IDisposable> CreateChildren()
        {
            // Returns the same add-new instance on every call, followed by the base children, so
            // that item always comes first; for example, two base children yield three items.
            return _addNewOverlayViewModel.AsEnumerable().Concat(base.CreateChildren());
        }
    }
}
