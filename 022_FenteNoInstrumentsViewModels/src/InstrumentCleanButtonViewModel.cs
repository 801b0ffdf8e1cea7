/*
 * Button that runs the supplied action on click; it adds no can-execute rule of its own and leaves
 * enabling to the base button.
 */
using Common.Localizer.Helpers;
using FenteNo.Filters.ViewModels.Buttons;
using System;

namespace FenteNo.Instruments.ViewModels
{
    public class InstrumentCleanButtonViewModel : ButtonViewModel
    {
        private Action _buttonAction;
        
        public InstrumentCleanButtonViewModel(string buttonText, Action buttonAction, string automationId = null)
            : base(buttonText, automationId)
        {
            _buttonAction = buttonAction;
        }

        protected override void ButtonCommandExecute()
        {
            _buttonAction();
        }
    }
}
