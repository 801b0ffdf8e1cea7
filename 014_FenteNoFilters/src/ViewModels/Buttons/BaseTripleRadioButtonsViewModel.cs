/*
 * Abstract view model for a group of up to three radio-style buttons. Subclasses supply the
 * labels, say whether a third button exists, and define the action each button runs. Each button
 * gets a lazily created Prism command bound to its abstract execute method, plus a nullable
 * checked flag the view binds to. Running a command never changes the checked flags here; callers
 * set them directly or through UpdateButtonsState and SetButtonsState.
 */
using Common.MVVM;
using Prism.Commands;
using FenteNo.Filters.ViewModels.Base;

namespace FenteNo.Filters.ViewModels.Buttons
{
    public abstract class BaseTripleRadioButtonsViewModel : BaseFilterItem
    {
        public abstract string FirstButtonText { get; }
        public abstract string SecondButtonText { get; }
        public abstract string ThirdButtonText { get; }

        /// <summary>
        /// Lets the view hide the third button; the third command and flag still exist when this is
        /// false.
        /// </summary>
        public abstract bool HasThirdButton { get; }

        protected abstract void FirstButtonCommandExecute();
        protected abstract void SecondButtonCommandExecute();
        protected abstract void ThirdButtonCommandExecute();

        private DelegateCommand _firstButtonCommand;
        private DelegateCommand _secondButtonCommand;
        private DelegateCommand _thirdButtonCommand;

        /// <summary>
        /// Nullable, so a button can be in no definite state; all three stay null until something
        /// assigns them.
        /// </summary>
        private bool? _firstButtonChecked;
        private bool? _secondButtonChecked;
        private bool? _thirdButtonChecked;

        public DelegateCommand FirstButtonCommand
        {
            get
            {
                return _firstButtonCommand ?? (_firstButtonCommand = new DelegateCommand(FirstButtonCommandExecute));
            }
        }

        public DelegateCommand SecondButtonCommand
        {
            get
            {
                return _secondButtonCommand ?? (_secondButtonCommand = new DelegateCommand(SecondButtonCommandExecute));
            }
        }

        public DelegateCommand ThirdButtonCommand
        {
            get
            {
                return _thirdButtonCommand ?? (_thirdButtonCommand = new DelegateCommand(ThirdButtonCommandExecute));
            }
        }

        public bool? FirstButtonChecked
        {
            get { return _firstButtonChecked; }
            set
            {
                SetProperty(ref _firstButtonChecked, value);
            }
        }

        public bool? SecondButtonChecked
        {
            get { return _secondButtonChecked; }
            set
            {
                SetProperty(ref _secondButtonChecked, value);
            }
        }

        public bool? ThirdButtonChecked
        {
            get { return _thirdButtonChecked; }
            set
            {
                SetProperty(ref _thirdButtonChecked, value);
            }
        }

        /// <summary>
        /// Only checks the first button; the second and third flags keep whatever value they had.
        /// </summary>
        public void UpdateButtonsState()
        {
            FirstButtonChecked = true;
        }

        /// <summary>
        /// Two-button form: true checks the first and unchecks the second, false does the reverse;
        /// the third flag is left untouched.
        /// </summary>
        public void SetButtonsState(bool isFirstChecked)
        {
            FirstButtonChecked = isFirstChecked;
            SecondButtonChecked = !isFirstChecked;
        }
    }
}
