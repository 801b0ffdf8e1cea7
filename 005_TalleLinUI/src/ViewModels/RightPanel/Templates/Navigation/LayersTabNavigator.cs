/*
 * Passes navigation requests to whoever subscribes, by raising the Navigated and BackNavigated
 * events. NavigateToOverlayDetails builds a details tab for an overlay filter through the factory
 * and then navigates to it like any other tab.
 */
using FenteNo.Filters.Tabs;
using TalleLin.UI.ViewModels.LeftPanel.Base;
using TalleLin.UI.ViewModels.RightPanel.Overlays.Factories;
using BravoRix.Filters.Models.Filters;
using System;

namespace TalleLin.UI.ViewModels.RightPanel.Templates.Navigation
{
    public class LayersTabNavigator : ILayersTabNavigator
    {
        private readonly OverlayDetailsFactory _overlayDetailsFactory;

        public event Action<BaseLayersTabContent> Navigated;
        public event Action BackNavigated;

        public LayersTabNavigator(OverlayDetailsFactory overlayDetailsFactory)
        {
            _overlayDetailsFactory = overlayDetailsFactory;
        }

        public void Navigate(BaseLayersTabContent tabContent)
        {
            Navigated?.Invoke(tabContent);
        }

        public bool CanNavigate()
        {
            // True only while something handles Navigated. Without a subscriber, Navigate silently
            // does nothing.
            return Navigated != null;
        }

        public void NavigateBack()
        {
            BackNavigated?.Invoke();
        }

        public void NavigateToOverlayDetails(OverlayFilterModel filter)
        {
            // A new details tab is created on each call, and nothing is reused between calls.
            var viewModel = _overlayDetailsFactory.CreateOverlayDetailsTab(filter);
            Navigate(viewModel);
        }
    }
}
