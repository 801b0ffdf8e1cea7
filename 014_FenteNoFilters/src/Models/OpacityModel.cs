/*
 * Shows a filter's opacity as a 0–100 slider. The starting value is the parent DTO's Opacity times
 * 100, and changes go back through the parent's UpdateOpacity and PreviewUpdateOpacity calls.
 * IsValueChanged tracks whether the value differs from the default of 100 by more than 1e-05, and
 * ValueChanged fires on each value update. UI and model values are stored apart from Value, each
 * with its own event.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;
using Common.Infrastructure;
using Common.Infrastructure.Extensions;
using Common.Localizer.Helpers;
using CyraTo;
using System.Collections.Generic;
using System.Windows.Media;

namespace FenteNo.Filters.Models
{
    /// <summary>
    /// Инкапсулирует логику работы с параметром непрозрачности фильтра
    /// </summary>
    public class OpacityModel : ISliderEffectModel
    {
        private static string DefaultCaption => TranslatorExtension.Translate("Amount");
        private const string DefaultValueFormat = "{0:0.}";
        /// <summary>
        /// Two opacity values closer than this count as equal.
        /// </summary>
        private const double DoubleTolerance = 1e-05;

        private double _value;
        private double _valueModel;
        private double _valueUI;

        private FilterModel ParentFilter { get; }

        public bool IsBackgroundGradient => false;

        public bool IsValueChanged { get; private set; }

        public event Action? ValueChanged;
        public event Action? ValueUIChanged;
        public event Action? ValueModelChanged;
        public event Action<bool>? IsEnabledChanged;
        public event Action? ValueChangedByUser;

        public bool IsEnabled { get; } = true;

        public OpacityModel(FilterModel filter, string? caption = null)
        {
            Name = caption == null ? DefaultCaption : TranslatorExtension.Translate(caption);
            ParentFilter = filter;
            SliderBackground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#505253"));
            Init();
        }

        // INameModel

        public bool IsHidden => false;

        public string ParamName => throw new NotImplementedException();

        public string EffectName => throw new NotImplementedException();

        public string Name { get; }

        #region ISliderEffectModel|IValueEffectModel<double>         

        public double MinValue => 0;

        public double MaxValue => 100;

        /// <summary>
        /// A default of 100 matches a DTO Opacity of 1 through Init's scaling, so an untouched
        /// filter reports no change.
        /// </summary>
        public double DefaultValue => 100;

        /// <summary>
        /// Установленное значение непрозрачности фильтра
        /// </summary>
        public double Value
        {
            get => _value;
            // Any assignment marks the value as changed, even one equal to the default.
            private set
            {
                _value = value;
                IsValueChanged = true;
                RaiseValueChanged();
            }
        }

        public double ValueUI => _valueUI;

        public double ValueModel => _valueModel;

        public Brush SliderBackground { get; }

        public Brush SliderBackgroundHover => SliderBackground;

        public string ValueFormatString => DefaultValueFormat;

        public void PreviewUpdateValue(double nextValue, OverlayPixelsTypeEnum pixelsType = OverlayPixelsTypeEnum.RGBA)
        {
            ParentFilter.PreviewUpdateOpacity();
            // During preview the flag can only turn on: while it is false, a preview at 60 sets it
            // and one at 100 leaves it false; Value itself is not updated here.
            if (IsValueChanged == false)
            {
                IsValueChanged = nextValue.IsNotCloseTo(DefaultValue, DoubleTolerance);
            }
        }

        /// <summary>
        /// Обновляет модель фильтра
        /// </summary>
        public void UpdateModel(IEffectDTO effect, double? customDefault = null)
        {
            // The effect and custom default arguments are not used; the value is read again from
            // the parent's DTO.
            Init();
            RaiseValueChanged();
        }

        public void UpdateValue(double value, bool saveToHistory = true, bool clearCache = false)
        {
            Value = value;
            ParentFilter.UpdateOpacity();
        }

        /// <summary>
        /// Обновляет текущее значение прозрачности фильтра как UI-свойство модели
        /// </summary>      
        public void SetVisualValue(double value)
        {
            // Updates the shown value without calling the parent; a value within tolerance of the
            // current one raises nothing, and the flag is recomputed against the default.
            if (value.IsNotCloseTo(Value, DoubleTolerance))
            {
                _value = value;
                IsValueChanged = Value.IsNotCloseTo(DefaultValue, DoubleTolerance);
                RaiseValueChanged();
            }
        }

        public void SetDefaultValue()
        {
            Reset();
        }

        #endregion ISliderEffectModel

        public void UpdateEnabled(List<IEffectDTO> effects)
        {
        }

        public void Reset()
        {
            _value = DefaultValue;
            IsValueChanged = false;
            RaiseValueChanged();
        }

        private void RaiseValueChanged()
        {
            ValueChanged?.Invoke();
        }

        private void Init()
        {
            // Example: a DTO Opacity of 0.5 gives a Value of 50 and sets IsValueChanged to true.
            _value = ParentFilter.GetDTO().Opacity * 100;
            IsValueChanged = Value.IsNotCloseTo(DefaultValue, DoubleTolerance);
        }

        public void SetValueUI(double value)
        {
            _valueUI = value;
            ValueUIChanged?.Invoke();
        }

        public void SetValueModel(double value)
        {
            _valueModel = value;
            ValueModelChanged?.Invoke();
        }

        public string GetParentFilterName()
        {
            // Returns null when the parent has no DTO.
            return ParentFilter.GetDTO()?.NameOriginal;
        }

        public void RaiseUserChangedValue()
        {
        }

        public void SetIsValueAffectsParent(bool isValueAffectsParent, bool isNeedSetValues)
        {
        }
    }
}
