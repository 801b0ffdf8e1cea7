/*
 * Button that runs a given action on click and is enabled according to an optional predicate.
 */
using System;
using Common.Localizer.Helpers;
using FenteNo.Filters.ViewModels.Buttons;

namespace FenteNo.Instruments.ViewModels
{
    public class InstrumentExecuteButtonViewModel : ButtonViewModel
    {
        private readonly Action _buttonAction;

        private readonly Func<bool> _buttonActionCanExecute;

        /// <summary>
        /// Overload for callers that have an automation ID but no predicate; it passes null, so the
        /// button stays enabled.
        /// </summary>
        public InstrumentExecuteButtonViewModel(string buttonText, Action buttonAction, string automationId) :
            this(buttonText, buttonAction, null, automationId)
        {
            
        }

        public InstrumentExecuteButtonViewModel(string buttonText, Action buttonAction, Func<bool> buttonActionCanExecute = null, string automationId = null)
            : base(buttonText, automationId)
        {
            _buttonAction = buttonAction;
            _buttonActionCanExecute = buttonActionCanExecute;
        }

        protected override void ButtonCommandExecute()
        {
            _buttonAction();
        }

        protected override bool ButtonCommandCanExecute()
        {
            // A null predicate counts as enabled; otherwise the predicate's current result
            // decides.
            return _buttonActionCanExecute?.Invoke() ?? true;
        }
    }
}
