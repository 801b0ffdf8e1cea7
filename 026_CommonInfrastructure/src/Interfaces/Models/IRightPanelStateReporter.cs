using System;

namespace Common.Infrastructure.Interfaces.Models
{
    /// <summary>
    /// Tells whether the right panel is shown and which view it shows.
    /// </summary>
    public interface IRightPanelStateReporter
    {
        event Action<IView> CurrentViewChanged;

        bool IsRightPanelVisible();
    }
}
