/*
 * Toggle button whose effect value switches between two constants, ShowValue and HideValue. Each
 * model value change is forwarded through its own ValueChanged event, carrying the new value.
 */
using System;
using Common.Infrastructure.Logics;
using Prism.Commands;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using FenteNo.Filters.Models;

namespace FenteNo.Filters.ViewModels.Buttons
{
    public class LightButtonViewModel : ToggleButtonViewModel
    {
        private const double ShowValue = 0;
        private const double HideValue = 10;
        
        private readonly EffectModel _effectModel;

        public event Action<double>? ValueChanged;

        /// <summary>
        /// True only when the model value equals ShowValue exactly.
        /// </summary>
        public bool Value => _effectModel.Value == ShowValue;

        public LightButtonViewModel(EffectModel effectModel) : base(effectModel)
        {
            _effectModel = effectModel;
            _effectModel.ValueChanged += OnValueChanged;
        }

        public void ShowHideLight()
        {
            // Any value other than HideValue, whether ShowValue or something in between, moves to
            // HideValue; only HideValue flips back to ShowValue.
            double value = _effectModel.Value == HideValue
                ? ShowValue
                : HideValue;

            _effectModel.UpdateValue(value);
        }

        public void ResetShowHideLight()
        {
            _effectModel.UpdateValue(ShowValue);
        }

        private void OnValueChanged()
        {
            ValueChanged?.Invoke(_effectModel.Value);
        }

        public override string GetParamName()
        {
            return _effectModel.ParamName;
        }
    }
}
