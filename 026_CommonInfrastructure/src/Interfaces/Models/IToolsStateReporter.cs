using System;
using Common.Infrastructure.Enums;

namespace Common.Infrastructure.Interfaces.Models
{
    /// <summary>
    /// Tells whether a tool's changes are applied or still pending, for whoever shows that state.
    /// </summary>
    public interface IToolsStateReporter
    {
        event Action<FilterType, bool> ToolsStateChanged;

        void RaiseStateChanged(FilterType filterType, bool isChanged);
    }
}
