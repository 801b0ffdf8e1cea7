/*
 * Relays navigation requests as events. Navigate raises Navigated with the tab content, and
 * NavigateBack raises BackNavigated. CanNavigate reports whether anything subscribes to Navigated.
 */
using FenteNo.Filters.Tabs;
using TalleLin.UI.ViewModels.RightPanel.Overlays.Base;
using TalleLin.UI.ViewModels.RightPanel.Overlays.Factories;
using System;

namespace TalleLin.UI.ViewModels.RightPanel.Overlays.Navigation
{
    internal class OverlaysNavigator : ITabNavigator<BaseOverlaysTabContent>
    {
        private readonly OverlayDetailsFactory _overlayDetailsFactory;

        public event Action<BaseOverlaysTabContent> Navigated;

        public event Action BackNavigated;

        public OverlaysNavigator(OverlayDetailsFactory overlayDetailsFactory)
        {
            _overlayDetailsFactory = overlayDetailsFactory;
        }

        public void Navigate(BaseOverlaysTabContent tabContent)
        {
            Navigated?.Invoke(tabContent);
        }

        public void NavigateBack()
        {
            BackNavigated?.Invoke();
        }

        public bool CanNavigate()
        {
            // Only Navigated subscribers are counted. A BackNavigated handler alone still gives
            // false.
            return Navigated != null;
        }
    }
}
