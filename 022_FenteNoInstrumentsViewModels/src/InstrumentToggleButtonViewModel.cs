/*
 * Check button that maps a toggle to one of two actions, chosen by the current IsChecked value.
 */
using System;
using Common.Localizer.Helpers;
using FenteNo.Filters.ViewModels.Buttons;

namespace FenteNo.Instruments.ViewModels
{
    public class InstrumentToggleButtonViewModel : CheckButtonViewModel
    {
        private Action _checkAction;
        private Action _uncheckAction;

        public InstrumentToggleButtonViewModel(string buttonText, Action checkAction, Action uncheckAction) : base(buttonText)
        {
            _checkAction = checkAction;
            _uncheckAction = uncheckAction;
        }

        protected override void CheckCommandExecute()
        {
            // An indeterminate state runs neither action; false runs the check action, and true
            // runs the optional uncheck action.
            if(!IsChecked.HasValue)
                return;

            if (!IsChecked.Value)
                _checkAction();
            else
                _uncheckAction?.Invoke();
        }
    }
}
