/*
 * Filter item holding two independent buttons, each with its own label, automation ID and action
 * set at construction. The commands are created on first access and have no can-execute rule, so
 * both buttons are always enabled. A null action makes its button do nothing.
 */
using System;
using Common.Localizer.Helpers;
using FenteNo.Filters.ViewModels.Base;
using Prism.Commands;

namespace FenteNo.Instruments.ViewModels
{
    public class InstrumentTwoButtonsViewModel : BaseFilterItem
    {
        private readonly Action _firstButtonAction;
        private readonly Action _secondButtonAction;
        private DelegateCommand _firstButtonCommand;
        private DelegateCommand _secondButtonCommand;

        /// <summary>
        /// Labels and IDs are read-only, so they cannot change after construction and never raise
        /// change notifications.
        /// </summary>
        public string FirstButtonAutomationId { get; }
        public string SecondButtonAutomationId { get; }
        public string FirstButtonText { get; }
        public string SecondButtonText { get; }

        public DelegateCommand FirstButtonCommand
        {
            get { return _firstButtonCommand ?? (_firstButtonCommand = new DelegateCommand(FirstButtonCommandExecute)); }
        }

        public DelegateCommand SecondButtonCommand
        {
            get { return _secondButtonCommand ?? (_secondButtonCommand = new DelegateCommand(SecondButtonCommandExecute)); }
        }


        public InstrumentTwoButtonsViewModel(string firstButtonText, Action firstButtonAction, string firstButtonAutomationId,
            string secondButtonText, Action secondButtonAction, string secondButtonAutomationId)
        {
            FirstButtonText = firstButtonText;
            FirstButtonAutomationId = firstButtonAutomationId;
            _firstButtonAction = firstButtonAction;

            SecondButtonText = secondButtonText;
            SecondButtonAutomationId = secondButtonAutomationId;
            _secondButtonAction = secondButtonAction;
        }

        /// <summary>
        /// The null-conditional invoke lets a caller pass no action for either button.
        /// </summary>
        private void FirstButtonCommandExecute()
        {
            _firstButtonAction?.Invoke();
        }

        private void SecondButtonCommandExecute()
        {
            _secondButtonAction?.Invoke();
        }
    }
}
