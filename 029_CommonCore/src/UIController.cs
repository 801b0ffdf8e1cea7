using System;
using Common.Core.Interfaces;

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
    }
}
