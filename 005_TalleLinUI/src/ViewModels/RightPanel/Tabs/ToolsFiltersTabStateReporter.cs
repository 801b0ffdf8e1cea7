/*
 * Keeps the current right-panel tab and the panel visibility, and relays tab events to
 * subscribers. A single instance serves as both the reporter and the notifier interface.
 */
using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces.Models;
using System;
namespace TalleLin.UI.ViewModels.RightPanel.Tabs
{
    internal class ToolsFiltersTabStateReporter : IToolsFiltersTabStateReporter,
                                                         IToolsFiltersTabStateNotifier
    {
        public event Action TabChanged;
        public event Action<ButtonType> TabNavigated;
        public event Action EditsTabLoaded;
        private ButtonType _type;
        private bool _isPanelVisible;
        public ButtonType CurrentTab => _type;
        public bool IsPanelVisible => _isPanelVisible;
        public void RaiseTabChanged()
        {
            TabChanged?.Invoke();
        }
        public void RaiseTabNavigated(ButtonType type)
        {
            TabNavigated?.Invoke(type);
            // Subscribers run before _type is stored, so CurrentTab read inside a TabNavigated
            // handler still returns the previous tab; the new one arrives as the argument.
            _type = type;
        }
        public void RaiseEditsTabLoaded()
        {
            EditsTabLoaded?.Invoke();
        }
        public void SetPanelVisibility(bool isPanelOpened)
        {
            _isPanelVisible = isPanelOpened;
        }
    }
}
