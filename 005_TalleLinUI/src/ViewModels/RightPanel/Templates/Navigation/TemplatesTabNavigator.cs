/*
 * Passes requests to open a collections tab on to the Navigated subscriber. CanNavigate reports
 * whether such a subscriber exists, because with none Navigate does nothing.
 */
using FenteNo.Filters.Tabs;
using TalleLin.UI.ViewModels.RightPanel.Templates.Interfaces;
using System;

namespace TalleLin.UI.ViewModels.RightPanel.Templates.Navigation
{
    internal class TemplatesTabNavigator : ITemplatesTabNavigator
    {
        public event Action<ICollectionsTabViewModel> Navigated;
        public event Action BackNavigated;

        public void Navigate(ICollectionsTabViewModel tabContent)
        {
            Navigated?.Invoke(tabContent);
        }

        public bool CanNavigate()
        {
            return Navigated != null;
        }
    }
}
