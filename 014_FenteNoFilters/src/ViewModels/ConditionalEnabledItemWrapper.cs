/*
 * Wraps another filter item so that its enabled state can be set from outside. UpdateEnabled sets
 * IsEnabled and raises a change notification, while Item returns the wrapped item as given.
 * IsEnabled starts as true. The expandable variant differs only in its NoMargin display attribute.
 */
using FenteNo.Filters.Interfaces;
using FenteNo.Filters.ViewModels.Base;

namespace FenteNo.Filters.ViewModels
{
    [FilterItemDisplay(Margin = FilterItemMargin.NoMargin)]
    public class ConditionalEnabledExpandableItemWrapper : ConditionalEnabledItemWrapper
    {
        public ConditionalEnabledExpandableItemWrapper(IFilterItem item)
            : base(item)
        {
        }
    }

    public class ConditionalEnabledItemWrapper : BaseFilterItem
    {
        public IFilterItem Item { get; }

        public bool IsEnabled
        {
            get => _isEnabled;
            private set
            {
                _isEnabled = value;
                RaisePropertyChanged(nameof(IsEnabled));
            }
        }

        private bool _isEnabled = true;

        public ConditionalEnabledItemWrapper(IFilterItem item)
        {
            Item = item;
        }

        public void UpdateEnabled(bool isEnabled)
        {
            IsEnabled = isEnabled;
        }
    }
}
