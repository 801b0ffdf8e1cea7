/*
 * Switches a shared PaintBrushSettingsViewModel between draw, erase and restore modes through
 * three radio buttons. SetCurrentBrushMode moves the check marks to match a given mode. Disabling
 * the item tells the brush settings it is being left.
 */
using Common.Infrastructure.Extensions;
using Common.Localizer.Helpers;
using Common.UI.ViewModels.BrushSettings;
using CyraTo;
using FenteNo.Filters.ViewModels.Buttons;
using Common.Brush.ViewModels;

namespace FenteNo.Filters.ViewModels.BaseEffects
{
    public class WaterColorMaskFilterItemViewModel : BaseTripleRadioButtonsViewModel
    {
        private bool _isEnabled;
    
        public override string FirstButtonText { get; } = @"Draw".Translate();
    
        public override string SecondButtonText { get; } = @"Erase".Translate();
    
        public override string ThirdButtonText { get; } = @"Restore".Translate();
    
        public override bool HasThirdButton { get; } = true;
    
        public PaintBrushSettingsViewModel BrushSettingsViewModel { get; }

        public override bool IsEnabled
        {
            get => _isEnabled;
            set
            {
                if (_isEnabled != value)
                {
                    _isEnabled = value;

                    // Only the change to disabled calls the brush settings; enabling calls nothing
                    // on it.
                    if (!_isEnabled)
                    {
                        BrushSettingsViewModel.OnNavigateFrom();
                    }

                    RaisePropertyChanged(nameof(IsEnabled));
                }
            }
        }

        public WaterColorMaskFilterItemViewModel(PaintBrushSettingsViewModel brushSettingsViewModel)
        {
            BrushSettingsViewModel = brushSettingsViewModel;
        }

        /// <summary>
        /// These handlers only set the brush mode and change no check flags here;
        /// SetCurrentBrushMode is what syncs the checks.
        /// </summary>
        protected override void FirstButtonCommandExecute()
        {
            BrushSettingsViewModel.SetBrushMode(BrushModeEnum.DRAW);
        }

        protected override void SecondButtonCommandExecute()
        {
            BrushSettingsViewModel.SetBrushMode(BrushModeEnum.ERASE);
        }
    
        protected override void ThirdButtonCommandExecute()
        {
            BrushSettingsViewModel.SetBrushMode(BrushModeEnum.RESTORE);
        }
    
        public void SetCurrentBrushMode(BrushModeEnum selectedBrushMode)
        {
            // Each of the three modes checks exactly one button, and any other mode unchecks all
            // three.
            FirstButtonChecked = selectedBrushMode == BrushModeEnum.DRAW;
            SecondButtonChecked = selectedBrushMode == BrushModeEnum.ERASE;
            ThirdButtonChecked = selectedBrushMode == BrushModeEnum.RESTORE;
        }
    }
}
