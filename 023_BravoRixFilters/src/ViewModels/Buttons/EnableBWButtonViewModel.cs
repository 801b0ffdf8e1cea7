/*
 * Toggles a black-and-white effect by writing either 10 or 0 into an effect model, then reading
 * IsChecked back from the model. Turning it off through the command also navigates back to the
 * Filter module.
 */
using Common.Infrastructure.Extensions;
using System;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Localizer.Helpers;
using FenteNo.Filters.ViewModels.Buttons;
using FenteNo.Filters.Models;

namespace BravoRix.Filters.ViewModels.Buttons;

public class EnableBWButtonViewModel : CheckButtonViewModel
{
    private const double CheckButtonValue = 10.0;

    private readonly EffectModel _effectModel;

    public EnableBWButtonViewModel(EffectModel effectModel) : base(TranslatorExtension.Translate("Convert to B&W"))
    {
        _effectModel = effectModel;
        Reinit();
    }

    /// <summary>
    /// Feeds the model's own value back in, so nothing is written and IsChecked is only synced to
    /// it.
    /// </summary>
    public void Reinit() => SetEnabled(_effectModel.Value);

    public void SetEnabled(bool isEnabled)
    {
        double newValue = isEnabled ? CheckButtonValue : 0;
        SetEnabled(newValue);
    }

    protected override void CheckCommandExecute()
    {
        // Inverts whatever the model currently holds, not the button's IsChecked.
        var newValue = _effectModel.Value.ToBool() ? 0 : CheckButtonValue;
        ExitBrushModeIfNeed(newValue);
        SetEnabled(newValue);
    }

    private void SetEnabled(double newValue)
    {
        // Skips the write when the stored value is already close to the new one.
        if (_effectModel.Value.IsNotCloseTo(newValue))
        {
            _effectModel.UpdateValue(newValue);
        }

        IsChecked = _effectModel.Value.ToBool();
    }

    private static void ExitBrushModeIfNeed(double newValue)
    {
        if (!newValue.ToBool())
        {
            NavigationManager.Instance.NavigateToModuleAsync(NavigationToViewEnum.Filter);
        }
    }
}
