/*
 * Turns adjustment processing events into a progress message for the bottom panel. A start event
 * picks a text for the action, translates it and shows it, and a finish event hides it. A paste
 * (Sync) start also pushes a short toast through the shared BottomToastViewModel.
 */
using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces;
using Common.Localizer.Helpers;
using Common.MVVM;

namespace FenteNo.UI.ViewModels.BottomPanel
{
    public class AdjustmentsProgressViewModel : ObservableItem
    {
        private const string PastedEditsToastMessage = "Edits pasted";
        private const string SyncAdjustmentText = "Pasting Adjustments...";
        private const string ResetAdjustmentText = "Resetting Adjustments...";
		private const string FlipImagesText = "Flipping Images...";
		private const string RotateImagesText = "Rotating Images...";

		private readonly BottomToastViewModel _bottomToastViewModel;
        private string _message;
        private bool _isVisible;

        public string Message
        {
            get => _message;
            set => SetProperty(ref _message, value);
        }

        public bool IsVisible
        {
            get => _isVisible;
            set => SetProperty(ref _isVisible, value);
        }

        public AdjustmentsProgressViewModel(
            IAdjustmentStatesReporter adjustmentStatesReporter,
            BottomToastViewModel bottomToastViewModel)
        {
            _bottomToastViewModel = bottomToastViewModel;
            adjustmentStatesReporter.ProcessingStarted += OnProcessingStarted;
            adjustmentStatesReporter.ProcessingFinished += OnProcessingFinished;
        }

        private void OnProcessingFinished(AdjustmentActionEnum action)
        {
            // Hides the message for every action, so a finish of any kind clears whatever text the
            // last start set.
            IsVisible = false;
        }

        private void OnProcessingStarted(AdjustmentActionEnum action)
        {
            // Only a paste raises the toast, and it does so when processing begins rather than
            // when it ends.
            if (action == AdjustmentActionEnum.Sync)
            {
                _bottomToastViewModel.ShowToast(PastedEditsToastMessage.Translate());
            }

            // The English constant is the text handed to Translate. The message is set before
            // IsVisible, so the panel does not appear with the previous action's text.
            Message = GetMessage(action).Translate();
            IsVisible = true;
        }

        private string GetMessage(AdjustmentActionEnum adjustmentState)
        {
			// The discard arm covers Sync and any other enum value, so an unlisted action shows
			// the pasting text.
			return adjustmentState switch
			{
				AdjustmentActionEnum.Flip => FlipImagesText,
				AdjustmentActionEnum.Rotate => RotateImagesText,
				AdjustmentActionEnum.Reset => ResetAdjustmentText,
				_ => SyncAdjustmentText,
			};
		}
    }
}
