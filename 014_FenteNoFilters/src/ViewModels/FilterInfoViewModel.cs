/*
 * Stores the raw info text and runs it through Translate again on every read of Info.
 */
using Common.Localizer.Helpers;
using FenteNo.Filters.ViewModels.Base;

namespace FenteNo.Filters.ViewModels
{
    [FilterItemDisplay(Margin = FilterItemMargin.NoMarginPermanent)]
    public class FilterInfoViewModel : BaseFilterItem
    {
        private readonly string _infoText;

        public string Info => _infoText.Translate();

        public FilterInfoViewModel(string infoText)
        {
            _infoText = infoText;
        }
    }
}
