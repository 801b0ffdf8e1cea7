/*
 * Two-state toggle with a bindable IsChecked and separate on and off commands wrapping
 * caller-supplied actions. The commands do not touch IsChecked; it is set at construction and
 * through its setter. The attribute requests the NoMarginPermanent filter item margin.
 */
using Common.MVVM;
using Prism.Commands;
using FenteNo.Filters.ViewModels.Base;

namespace FenteNo.Filters.ViewModels.Buttons
{
    [FilterItemDisplay(Margin = FilterItemMargin.NoMarginPermanent)]

    public class TogglerViewModel : BaseFilterItem
    {
        private readonly DelegateCommand _onCommand;
        private readonly DelegateCommand _offCommand;

        private bool _isChecked;
        public bool IsChecked
        {
            get { return _isChecked;}
            set { SetProperty(ref _isChecked, value); }
        }

        public DelegateCommand OnCommand => _onCommand;
        public DelegateCommand OffCommand => _offCommand;

        public TogglerViewModel(bool isChecked, System.Action onAction, System.Action offAction)
        {
            IsChecked = isChecked;
            _onCommand = new DelegateCommand(onAction);
            _offCommand = new DelegateCommand(offAction);
        }
    }
}
