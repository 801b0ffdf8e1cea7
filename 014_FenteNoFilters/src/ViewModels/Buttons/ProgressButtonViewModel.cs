/*
 * Bindable state for a labelled button that can show a busy indicator. The text is fixed at
 * construction and the button starts enabled. SetInProgress simply assigns IsInProgress; both it
 * and IsEnabled are set through SetProperty.
 */
using Common.MVVM;

namespace FenteNo.Filters.ViewModels.Buttons
{
    public class ProgressButtonViewModel : ObservableItem
    {
        public string Text { get; }

        private bool _isInProgress;
        public bool IsInProgress
        {
            get => _isInProgress;
            set => SetProperty(ref _isInProgress, value);
        }

        private bool _isEnabled;
        public bool IsEnabled
        {
            get => _isEnabled;
            set => SetProperty(ref _isEnabled, value);
        }

        public ProgressButtonViewModel(string text)
        {
            Text = text;
            IsEnabled = true;
        }

        public void SetInProgress(bool inProgress)
        {
            IsInProgress = inProgress;
        }
    }
}
