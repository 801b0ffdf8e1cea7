/*
 * Button for power-line removal with the same three-state flow as the dust button. It shows Remove
 * Powerlines when idle, Removing with IsRemoving set during work, and Powerlines Removed with
 * IsCommandExecutedOnce set after OnEraseFinished. Init rebuilds that state from outside flags,
 * and Clean resets the button to idle.
 */
using Common.Localizer.Helpers;
using FenteNo.Filters.ViewModels.Buttons;
using System;

namespace FenteNo.Instruments.ViewModels
{
    public class RemoveWiresButtonViewModel : ButtonViewModel
    {
        private readonly Action _buttonAction;

        /// <summary>
        /// Until Init or Clean runs, the label is the buttonText passed here rather than the
        /// translated idle text.
        /// </summary>
        public RemoveWiresButtonViewModel(string buttonText, Action buttonAction, string automationId = null) 
            : base(buttonText, automationId)
        {
            _buttonAction = buttonAction;
        }

        /// <summary>
        /// Auto-property without notification; UpdateProperties raises its change alongside
        /// ButtonText.
        /// </summary>
        public bool IsCommandExecutedOnce { get; set; }

        private bool _isRemoving;
        public bool IsRemoving
        {
            get => _isRemoving;
            set => SetProperty(ref _isRemoving, value);
        }

        private readonly string _removePowerlines = "Remove Powerlines".Translate();
        private readonly string _powerlinesRemoved = "Powerlines Removed".Translate();

        protected override void ButtonCommandExecute()
        {
            _buttonAction();
            StartProgress();
        }

        private void StartProgress()
        {
            IsRemoving = true;
            ButtonText = "Removing...".Translate();
            RaisePropertyChanged(nameof(ButtonText));
        }

        public void OnEraseFinished()
        {
            ButtonText = _powerlinesRemoved;
            IsCommandExecutedOnce = true;
            UpdateProperties();
            IsRemoving = false;
        }

        public void Init(bool isWiresExecuted, bool isInProgress)
        {
            // An in-progress removal takes precedence; otherwise the executed flag picks the
            // finished label or the idle one.
            if (isInProgress)
            {
                StartProgress();
            }
            else
            {
                if (isWiresExecuted)
                {
                    OnEraseFinished();
                }
                else
                {
                    Clean();
                }
            }
        }

        public void Clean()
        {
            ButtonText = _removePowerlines;
            IsCommandExecutedOnce = false;
            UpdateProperties();
        }

        private void UpdateProperties()
        {
            RaisePropertyChanged(nameof(ButtonText));
            RaisePropertyChanged(nameof(IsCommandExecutedOnce));
        }
    }
}
