/*
 * Button for dust-spot removal that moves between three labels. It shows the idle Remove Dust
 * Spots text, then a Removing text with IsRemoving set while work runs, then Dust Spots Removed
 * with IsCommandExecutedOnce set once the work finishes. Init restores the right state when the
 * view model is rebuilt, and Clean returns the button to idle.
 */
using Common.Localizer.Helpers;
using FenteNo.Filters.ViewModels.Buttons;
using System;

namespace FenteNo.Instruments.ViewModels
{
    public class RemoveDustButtonViewModel : ButtonViewModel
    {
        private readonly Action _buttonAction;

        /// <summary>
        /// Plain auto-property, so UpdateProperties raises its change notification by hand.
        /// </summary>
        public bool IsCommandExecutedOnce { get; set; }

        private bool _isRemoving;
        public bool IsRemoving
        {
            get => _isRemoving;
            set => SetProperty(ref _isRemoving, value);
        }

        /// <summary>
        /// Both labels are translated once, when the instance is created.
        /// </summary>
        private readonly string _dustspotsRemoved = "Dust Spots Removed".Translate();
        private readonly string _removeDustspots = "Remove Dust Spots".Translate();

        public RemoveDustButtonViewModel(string buttonText, Action buttonAction, string automationId = null)
            : base(buttonText, automationId)
        {
            _buttonAction = buttonAction;
        }

        protected override void ButtonCommandExecute()
        {
            _buttonAction();
            StartProgress();
        }

        public void Init(bool isDustExecuted, bool isInProgress)
        {
            // A running removal wins over a finished one; when neither applies, the button returns
            // to idle.
            if (isInProgress)
            {
                StartProgress();
            }
            else
            {
                if (isDustExecuted)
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
            ButtonText = _removeDustspots;
            IsCommandExecutedOnce = false;
            UpdateProperties();
        }

        private void StartProgress()
        {
            IsRemoving = true;
            ButtonText = "Removing...".Translate();
            RaisePropertyChanged(nameof(ButtonText));
        }

        public void OnEraseFinished()
        {
            ButtonText = _dustspotsRemoved;
            IsCommandExecutedOnce = true;
            UpdateProperties();
            // IsRemoving is cleared only after the finished label and flag have been announced.
            IsRemoving = false;
        }

        private void UpdateProperties()
        {
            RaisePropertyChanged(nameof(ButtonText));
            RaisePropertyChanged(nameof(IsCommandExecutedOnce));
        }
    }
}
