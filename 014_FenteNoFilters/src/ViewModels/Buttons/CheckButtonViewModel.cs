/*
 * Abstract base for a button with a checked state. It holds the label, a lazily created command
 * that runs the subclass's CheckCommandExecute, a nullable IsChecked flag and an IsEnabled flag.
 * IsCanChangeMode records whether mode changes are allowed, derived from the navigation manager's
 * mask-mode check. DisabledHint supplies the translated text for when the feature is blocked.
 */
using Common.Localizer.Helpers;
using Prism.Commands;
using FenteNo.Filters.ViewModels.Base;
using Common.Infrastructure.Interfaces.Managers;

namespace FenteNo.Filters.ViewModels.Buttons
{
    public abstract class CheckButtonViewModel : BaseFilterItem
    {
        #region CONSTANTS
        private const string DisabledHintText = "This feature is disabled during mask editing mode";
        #endregion

        #region FIELDS
        private DelegateCommand _checkCommand;
        /// <summary>
        /// Starts as null, the indeterminate state, until a subclass assigns it.
        /// </summary>
        private bool? _isChecked = null;
        private bool _isEnabled = true;
        private bool _isCanChangeMode;
        #endregion

        #region PROPERTIES

        public string DisabledHint => DisabledHintText.Translate();

        public string ButtonText { get; }

        public DelegateCommand CheckCommand
        {
            get
            {
                return _checkCommand ?? (_checkCommand = new DelegateCommand(CheckCommandExecute));
            }
        }

        /// <summary>
        /// Raises PropertyChanged only when the value differs, so repeated assignments from model
        /// callbacks do not churn the view.
        /// </summary>
        public bool? IsChecked
        {
            get { return _isChecked; }
            set
            {
                if (_isChecked != value)
                {
                    _isChecked = value;
                    RaisePropertyChanged();
                }
            }
        }

        public override bool IsEnabled
        {
            get
            {
                return _isEnabled;
            }
            set
            {
                if (_isEnabled != value)
                {
                    _isEnabled = value;
                    RaisePropertyChanged();
                }
            }
        }

        public bool IsCanChangeMode
        {
            get => _isCanChangeMode;
            set => SetProperty(ref _isCanChangeMode, value);
        }

        /// <summary>
        /// Subclasses call this to refresh the flag; nothing in this class calls it. It is false
        /// while in mask mode and true otherwise.
        /// </summary>
        protected void SetIsCanChangeMode(INavigationManager navigationManager)
        {
            if (navigationManager.IsInMaskMode())
            { 
                IsCanChangeMode = false;
                return;
            }
            IsCanChangeMode = true;
        }
        #endregion

        #region METHODS

        protected CheckButtonViewModel(string buttonText)
        {
            ButtonText = buttonText;
        }

        protected abstract void CheckCommandExecute();
        #endregion
    }
}
