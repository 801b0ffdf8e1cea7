using System;
using Common.Core.Events.DocumentEvents;
using Common.Core.Interfaces;
using Common.Infrastructure.Logics;

namespace Common.Core
{
    /// <summary>
    /// Tells the views of changes that the models make.
    /// </summary>
    public class UIController : IUIController
    {
        /// <summary>
        /// Raised when a filter's mask has been added or changed, so that the views showing it
        /// redraw.
        /// </summary>
        public event Action FilterMaskChanged;

        public void RaiseFilterMaskChanged() => FilterMaskChanged?.Invoke();

        /// <summary>
        /// Publishes, on the program's event aggregator, whether the current image can be edited now.
        /// </summary>
        public void RaiseEditingEnabledChanged(bool isEnabled) => EventContainer.EventInstance.EventAggregator.GetEvent<EditingEnabledChanged>().Publish(isEnabled);
    }
}
