/*
 * Translates the title once in the constructor. The item starts shown, and SetIsVisible routes
 * visibility into the notifying IsShowed property.
 */
using Common.Localizer.Helpers;
using FenteNo.Filters.ViewModels.Base;

namespace FenteNo.Filters.ViewModels
{
    [FilterItemDisplay(Margin = FilterItemMargin.NoMarginPermanent)]
    public class FilterLabelViewModel : BaseFilterItem
    {
        /// <summary>
        /// Starts as true so the label is visible before any SetIsVisible call.
        /// </summary>
        private bool _isShowed = true;

        public FilterLabelViewModel(string title)
        {
            Title = title.Translate();
        }

        public bool IsShowed
        {
            get => _isShowed;
            set => SetProperty(ref _isShowed, value);
        }

        public string Title { get; }

        public override void SetIsVisible(bool isVisible)
        {
            IsShowed = isVisible;
        }
    }
}
