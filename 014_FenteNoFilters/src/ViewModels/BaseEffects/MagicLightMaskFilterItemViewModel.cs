/*
 * Drives a three-button Add/Delete/Restore control for a mask brush. Each button's command
 * switches the shared PaintBrushSettingsViewModel to Mask, Unmask or Clear mode.
 * SetCurrentBrushMode pushes a mode chosen elsewhere back into the buttons' checked state.
 * Disabling the item also calls OnNavigateFrom on the brush settings.
 */
using Common.Localizer.Helpers;
using Common.UI.ViewModels.BrushSettings;
using CyraTo;
using FenteNo.Filters.ViewModels.Buttons;
using Common.Brush.ViewModels;

namespace FenteNo.Filters.ViewModels.BaseEffects;

[FilterItemDisplay(Margin = FilterItemMargin.NoMarginPermanent)]
public class MagicLightMaskFilterItemViewModel : BaseTripleRadioButtonsViewModel
{
    private bool _isEnabled;

    public override bool IsEnabled
    {
        get => _isEnabled;
        set
        {
            // The setter does nothing when the value is unchanged, so neither the brush-settings
            // call nor the change notification repeats.
            if (_isEnabled != value)
            {
                _isEnabled = value;
                // Only the switch to disabled notifies the brush settings; re-enabling just raises
                // the property change.
                if (!_isEnabled)
                    ((BaseBrushSettingsViewModel)BrushSettingsViewModel).OnNavigateFrom();
                RaisePropertyChanged();
            }
        }
    }
    
    public PaintBrushSettingsViewModel BrushSettingsViewModel { get; }
    
    public override bool HasThirdButton => true;

    public override string FirstButtonText { get; } = "Add".Translate();
    public override string SecondButtonText { get; } = "Delete".Translate();
    public override string ThirdButtonText { get; } = "Restore".Translate();

    public MagicLightMaskFilterItemViewModel(PaintBrushSettingsViewModel brushSettingsViewModel)
    {
        BrushSettingsViewModel = brushSettingsViewModel;
    }

    protected override void FirstButtonCommandExecute()
    {
        BrushSettingsViewModel.SetBrushMode(BrushModeEnum.Mask);
    }
    
    protected override void SecondButtonCommandExecute()
    {
        BrushSettingsViewModel.SetBrushMode(BrushModeEnum.Unmask);
    }
    
    protected override void ThirdButtonCommandExecute()
    {
        BrushSettingsViewModel.SetBrushMode(BrushModeEnum.Clear);
    }

    /// <summary>
    /// Exactly one button ends up checked for Mask, Unmask or Clear, and any other mode clears all
    /// three. For example, Unmask gives false, true, false.
    /// </summary>
    public void SetCurrentBrushMode(BrushModeEnum selectedBrushMode)
    {
        FirstButtonChecked = selectedBrushMode == BrushModeEnum.Mask;
        SecondButtonChecked = selectedBrushMode == BrushModeEnum.Unmask;
        ThirdButtonChecked = selectedBrushMode == BrushModeEnum.Clear;
    }
}
