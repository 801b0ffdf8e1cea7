/*
 * Drives Draw/Erase/Restore buttons that set the shared brush settings to Mask, Unmask or Clear
 * mode, and adds a refine-object sub-mode. Entering refine sets IsRefineObjectActive and raises
 * RefineObjectEntered. Leaving it, through ExitRefineObjectCommand or a direct ExitRefineObject
 * call, clears the flag and raises RefineObjectExited. Other code reacts to the sub-mode by
 * subscribing to these two events.
 */
using Common.Localizer.Helpers;
using CyraTo;
using Prism.Commands;
using FenteNo.Filters.ViewModels.Buttons;
using System;
using Common.Brush.ViewModels;

namespace FenteNo.Filters.ViewModels.BaseEffects;

public class NewNeonGlowMaskFilterItemViewModel : BaseTripleRadioButtonsViewModel
{
    public PaintBrushSettingsViewModel BrushSettingsViewModel { get; }

    private bool _isRefineObjectActive;
    public bool IsRefineObjectActive
    {
        get => _isRefineObjectActive;
        private set => SetProperty(ref _isRefineObjectActive, value);
    }

    public override bool IsEnabled
    {
        get => base.IsEnabled;
        set
        {
            // The value is kept by the base class, and this override raises a notification on
            // every set, even when the value did not change.
            base.IsEnabled = value;
            RaisePropertyChanged();
        }
    }

    /// <summary>
    /// These texts are translated on each read rather than once at construction.
    /// </summary>
    public override string FirstButtonText => TranslatorExtension.Translate("Draw");
    public override string SecondButtonText => TranslatorExtension.Translate("Erase");
    public override string ThirdButtonText => TranslatorExtension.Translate("Restore");
    public override bool HasThirdButton => true;

    public event Action RefineObjectEntered;
    public event Action RefineObjectExited;

    private DelegateCommand _enterRefineObjectCommand;
    public DelegateCommand EnterRefineObjectCommand
    {
        // The command is created on first access, and every later read returns that same instance.
        get { return _enterRefineObjectCommand ?? (_enterRefineObjectCommand = new DelegateCommand(EnterRefineObjectExecute)); }
    }
        
    private DelegateCommand _exitRefineObjectCommand;
    public DelegateCommand ExitRefineObjectCommand
    {
        get { return _exitRefineObjectCommand ?? (_exitRefineObjectCommand = new DelegateCommand(ExitRefineObjectExecute)); }
    }

    public NewNeonGlowMaskFilterItemViewModel(PaintBrushSettingsViewModel brushSettingsViewModel)
    {
        BrushSettingsViewModel = brushSettingsViewModel;
    }

    /// <summary>
    /// Exactly one button is checked for Mask, Unmask or Clear; any other mode leaves all three
    /// unchecked.
    /// </summary>
    public void SetCurrentBrushMode(BrushModeEnum selectedBrushMode)
    {
        FirstButtonChecked = selectedBrushMode == BrushModeEnum.Mask;
        SecondButtonChecked = selectedBrushMode == BrushModeEnum.Unmask;
        ThirdButtonChecked = selectedBrushMode == BrushModeEnum.Clear;
    }

    public void ExitRefineObject()
    {
        // This guard makes RefineObjectExited fire only once per entry, however many times exit is
        // requested.
        if (IsRefineObjectActive)
        {
            IsRefineObjectActive = false;
            RefineObjectExited?.Invoke();
        }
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
        
    private void EnterRefineObjectExecute()
    {
        // Entering is not guarded, so entering while already active raises RefineObjectEntered
        // again.
        IsRefineObjectActive = true;
        RefineObjectEntered?.Invoke();
    }

    private void ExitRefineObjectExecute()
    {
        ExitRefineObject();
    }
}
