/*
 * Relays tool state changes: RaiseStateChanged fires ToolsStateChanged with the filter type and
 * flag, and does nothing when nothing has subscribed.
 */
using System;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces.Models;

namespace TalleLin.UI.Models
{
    public class ToolsStateReporter : IToolsStateReporter
    {
        public event Action<FilterType, bool> ToolsStateChanged;

        public void RaiseStateChanged(FilterType filterType, bool isChanged)
        {
            ToolsStateChanged?.Invoke(filterType, isChanged);
        }
    }
}
