/*
 * Builds the list-level category view models shown in the overlays tab, as opposed to the details
 * view models. It switches on the category's OverlayType. User categories get a
 * UserOverlayCategoryViewModel, which additionally receives the overlays loader. Free, Purchased
 * and XMembership categories all get the same OverlayCategoryViewModel. Both kinds are given the
 * same tabs factory, layers tab navigator, overlay view model factory and event aggregator held by
 * this factory, so every category built by one instance navigates through one navigator.
 */
using Prism.Events;
using TalleLin.Core.Overlays.Loaders;
using TalleLin.Core.Overlays.Models;
using TalleLin.UI.ViewModels.RightPanel.Overlays.Base;
using TalleLin.UI.ViewModels.RightPanel.Overlays.UserOverlays;
using TalleLin.UI.ViewModels.RightPanel.Templates.Navigation;
using System;

namespace TalleLin.UI.ViewModels.RightPanel.Overlays.Factories
{
    public class OverlayCategoryViewModelsFactory
    {
        private readonly OverlayViewModelsFactory _overlayViewModelsFactory;
        private readonly ILayersTabNavigator _overlaysNavigator;
        private readonly IOverlaysLoader _overlaysLoader;
        private readonly IEventAggregator _eventAggregator;
        private readonly OverlayTabsFactory _overlayTabsFactory;

        public OverlayCategoryViewModelsFactory(OverlayViewModelsFactory overlayViewModelsFactory, ILayersTabNavigator overlaysNavigator, OverlayTabsFactory overlayTabsFactory, IOverlaysLoader overlaysLoader, IEventAggregator eventAggregator)
        {
            _overlayViewModelsFactory = overlayViewModelsFactory;
            _overlaysNavigator = overlaysNavigator;
            _overlayTabsFactory = overlayTabsFactory;
            _overlaysLoader = overlaysLoader;
            _eventAggregator = eventAggregator;
        }

        public BaseOverlayCategoryViewModel CreateOverlayCategoryViewModel(IOverlayCategoryModel overlayModel)
        {
            switch (overlayModel.OverlayType)
            {
                // Purchased and membership categories share the plain category view model with Free.
                case OverlayType.XMembership:
                case OverlayType.Purchased:
                    return CreateOverlayCategory(overlayModel);
                case OverlayType.User:
                    return CreateUserOverlayCategory(overlayModel);
                case OverlayType.Free:
                    return CreateOverlayCategory(overlayModel);
                // Any OverlayType value not listed above, such as an undefined cast integer, has
                // no view model to build and fails here instead of returning null.
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private BaseOverlayCategoryViewModel CreateUserOverlayCategory(IOverlayCategoryModel overlayModel)
        {
            return new UserOverlayCategoryViewModel(
				overlayModel, _overlayTabsFactory,_overlaysNavigator, _overlayViewModelsFactory, _overlaysLoader, _eventAggregator);
        }

        /// <summary>
        /// Returns the concrete OverlayCategoryViewModel type. The switch in
        /// CreateOverlayCategoryViewModel converts it to the base type for its callers.
        /// </summary>
        private OverlayCategoryViewModel CreateOverlayCategory(IOverlayCategoryModel overlayModel)
        {
            return new OverlayCategoryViewModel(overlayModel, _overlayTabsFactory, _overlaysNavigator,
				_overlayViewModelsFactory, _eventAggregator);
        }
    }
}
