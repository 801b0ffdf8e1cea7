/*
 * Extends the expandable group with one extra filter item, ExpandableChild, which raises change
 * notification when replaced. The items, title and flags pass unchanged to the base constructor.
 */
using Common.Infrastructure.Extensions;
using Common.MVVM;
using System.Collections.Generic;
using FenteNo.Filters.Interfaces;
using FenteNo.Filters.ViewModels.Base;

namespace FenteNo.Filters.ViewModels
{
    [FilterItemDisplay(Margin = FilterItemMargin.NoMarginPermanent)]
    public class ExpandableSliderFilterItemViewModel : ExpandableFilterItemViewModel
    {
        /// <summary>
        /// GetSubItems returns only Items, so this child is not part of that list.
        /// </summary>
        private IFilterItem _expandableChild;

        public ExpandableSliderFilterItemViewModel(IFilterItem expandableChild, IEnumerable<IFilterItem> items, string title, string parentFilterNameOriginal, bool isExpanded = false, bool isFirst = false) 
        : base (items,title, parentFilterNameOriginal, isExpanded, isFirst)
        {
            ExpandableChild = expandableChild;
        }

        public IFilterItem ExpandableChild
        {
            get => _expandableChild;
            set => SetProperty(ref _expandableChild, value);
        }
    }
}
