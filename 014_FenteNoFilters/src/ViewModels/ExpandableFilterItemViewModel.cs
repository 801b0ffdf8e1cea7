/*
 * Groups a list of filter items under a title as one collapsible item. Callers reach the children
 * through GetSubItems, and visibility requests set only the group's own IsShowed flag. The group
 * starts shown, and the expanded-by-default and first-in-list flags come from the constructor.
 */
using System.Collections.Generic;
using System.Linq;
using Prism.Commands;
using FenteNo.Filters.Interfaces;
using FenteNo.Filters.ViewModels.Base;

namespace FenteNo.Filters.ViewModels
{
    [FilterItemDisplay(Margin = FilterItemMargin.NoMarginPermanent)]
    public class ExpandableFilterItemViewModel : BaseFilterItem
    {
        private readonly string _parentFilterNameOriginal;
        private DelegateCommand<bool?> _changeViewStateCommand;
        private bool _isShowed;
        private bool _isFirst;

        public ExpandableFilterItemViewModel(IEnumerable<IFilterItem> items, string title, string parentFilterNameOriginal, bool isExpanded = false, bool isFirst = false)
        {
            // ToList takes a snapshot of the sequence, so later changes to the source are not seen
            // here.
            Items = items.ToList();
            Title = title;
            IsExpandedByDefault = isExpanded;
            IsFirst = isFirst;
            IsShowed = true;
            _parentFilterNameOriginal = parentFilterNameOriginal;
        }

        public List<IFilterItem> Items { get; }

        public bool IsExpandedByDefault { get; set; }

        public string Title { get; }

        public bool IsFirst
        {
            get => _isFirst;
            set => SetProperty(ref _isFirst, value);
        }

        public bool IsShowed
        {
            get => _isShowed;
            set => SetProperty(ref _isShowed, value);
        }

        public DelegateCommand<bool?> ChangeViewStateCommand => _changeViewStateCommand ??= 
            new DelegateCommand<bool?>(ChangeViewStateExecute);

        /// <summary>
        /// Returns the Items list itself rather than a copy, so a caller that changes it also
        /// changes this group.
        /// </summary>
        public override List<IFilterItem> GetSubItems()
        {
            return Items;
        }
        private void ChangeViewStateExecute(bool? isExpanded)
        {
        }

        /// <summary>
        /// Hiding or showing goes through IsShowed, which raises change notification for the view.
        /// </summary>
        public override void SetIsVisible(bool isVisible)
        {
            IsShowed = isVisible;
        }
    }
}
