/*
 * Three-button radio group whose checked states mirror a RefinementMode; the labels and per-button
 * actions pass straight through to the base.
 */
using System;
using Common.ImageProcessing.Primitives;

namespace FenteNo.Filters.ViewModels.Buttons
{
    public class RefinementModeRadioButtonsViewModel : TripleRadioButtonsViewModel
    {
        public override bool HasThirdButton { get; } = true;

        public RefinementModeRadioButtonsViewModel(string firstButtonText, string secondButtonText, string thirdButtonText,
            Action firstButtonAction, Action secondButtonAction, Action thirdButtonAction) 
            : base(firstButtonText, secondButtonText, thirdButtonText, firstButtonAction, secondButtonAction, thirdButtonAction)
        {
        }

        /// <summary>
        /// Sets all three flags, so exactly one is true for Merge, Improve or Intelligent, and any
        /// other mode leaves all three false.
        /// </summary>
        public void SetRefinementMode(RefinementMode refinementMode)
        {
            FirstButtonChecked = refinementMode == RefinementMode.Merge;
            SecondButtonChecked = refinementMode == RefinementMode.Improve;
            ThirdButtonChecked = refinementMode == RefinementMode.Intelligent;
        }
    }
}
