/*
 * Button that runs an erase action and shows an in-progress state until OnEraseFinished is called.
 * The original label is kept so it can be put back afterwards. Init restores the progress look
 * when the view is built while an erase is still running.
 */
using Common.Localizer.Helpers;
using FenteNo.Filters.ViewModels.Buttons;
using System;

namespace FenteNo.Instruments.ViewModels
{
    public class EraseButtonViewModel : ButtonViewModel
    {
        private readonly Action _buttonAction;

        private readonly Func<bool> _buttonActionCanExecute;

        private bool _isRemoving;
        public bool IsRemoving
        {
            get => _isRemoving;
            set => SetProperty(ref _isRemoving, value);
        }

        /// <summary>
        /// Original label, restored by OnEraseFinished after the temporary Erasing text.
        /// </summary>
        private readonly string _buttonText;

        public EraseButtonViewModel(string buttonText, Action buttonAction, Func<bool> buttonActionCanExecute = null, string automationId = null)
            : base(buttonText, automationId)
        {
            _buttonText = buttonText;
            ButtonText = _buttonText;
            _buttonAction = buttonAction;
            _buttonActionCanExecute = buttonActionCanExecute;
        }

        protected override void ButtonCommandExecute()
        {
            // Progress is shown before the action runs, so an action that finishes synchronously
            // and calls OnEraseFinished leaves the original label in place.
            StartProgress();
            _buttonAction();
        }

        protected override bool ButtonCommandCanExecute()
        {
            // Without a predicate the button is always enabled.
            return _buttonActionCanExecute?.Invoke() ?? true;
        }

        public void Init(bool isInProgress)
        {
            if (isInProgress)
            {
                StartProgress();
            }
        }

        private void StartProgress()
        {
            IsRemoving = true;
            ButtonText = "Erasing...".Translate();
            RaisePropertyChanged(nameof(ButtonText));
        }

        public void OnEraseFinished()
        {
            IsRemoving = false;
            ButtonText = _buttonText;
            RaisePropertyChanged(nameof(ButtonText));
        }
    }
}
