/*
 * A radio-button group of two or three buttons, each tied to an action that its command runs only
 * while that button's checked value is true. The two-button constructor shows the group with the
 * first button checked. The three-button constructor chains to it, adds an unchecked third button
 * and sets HasThirdButton.
 */
using System;

namespace FenteNo.Filters.ViewModels.Buttons
{
    public class TripleRadioButtonsViewModel : BaseTripleRadioButtonsViewModel
    {
        private readonly Action _firstButtonAction;
        private readonly Action _secondButtonAction;
        private readonly Action _thirdButtonAction;

        private bool _isShowed;

        public override string FirstButtonText { get; }
        public override string SecondButtonText { get; }
        public override string ThirdButtonText { get; }
        public override bool HasThirdButton { get; }

        public bool IsShowed
        {
            get => _isShowed;
            set => SetProperty(ref _isShowed, value);
        }

        public TripleRadioButtonsViewModel(
            string firstButtonText,
            string secondButtonText,
            Action firstButtonAction,
            Action secondButtonAction)
        {
            // When this constructor is used alone, HasThirdButton stays false and the third action
            // stays null.
            IsShowed = true;
            FirstButtonText = firstButtonText;
            SecondButtonText = secondButtonText;
            _firstButtonAction = firstButtonAction;
            _secondButtonAction = secondButtonAction;
            FirstButtonChecked = true;
            SecondButtonChecked = false;
        }

        public TripleRadioButtonsViewModel(string firstButtonText,
            string secondButtonText,
            string thirdButtonText,
            Action firstButtonAction,
            Action secondButtonAction,
            Action thirdButtonAction) :
            this(firstButtonText, secondButtonText, firstButtonAction, secondButtonAction)
        {
            ThirdButtonText = thirdButtonText;
            _thirdButtonAction = thirdButtonAction;
            ThirdButtonChecked = false;
            HasThirdButton = true;
        }

        /// <summary>
        /// Visibility requests from the filter item interface map onto IsShowed.
        /// </summary>
        public override void SetIsVisible(bool isVisible)
        {
            IsShowed = isVisible;
        }

        protected override void FirstButtonCommandExecute()
        {
            // A null or false checked value runs nothing. For example, a command that fires while
            // FirstButtonChecked reads false does not invoke the first action.
            if (FirstButtonChecked != null)
            {
                if ((bool)FirstButtonChecked)
                {
                    _firstButtonAction?.Invoke();
                }
            }
        }

        protected override void SecondButtonCommandExecute()
        {
            // Follows the same rule as the first button: the second action runs only when
            // SecondButtonChecked is true.
            if (SecondButtonChecked != null)
            {
                if ((bool)SecondButtonChecked)
                {
                    _secondButtonAction?.Invoke();
                }
            }
        }
        protected override void ThirdButtonCommandExecute()
        {
            // The third action runs only when ThirdButtonChecked is true. With the two-button
            // constructor it is null and is skipped by the null-conditional call.
            if (ThirdButtonChecked != null)
            {
                if ((bool)ThirdButtonChecked)
                {
                    _thirdButtonAction?.Invoke();
                }
            }
        }
    }
}
