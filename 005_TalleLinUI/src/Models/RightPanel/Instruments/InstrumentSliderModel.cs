/*
 * Adapts an instrument control data model to the slider interface. The range, the default and the
 * translated name come from the data model, and one stored value backs Value, ValueUI and
 * ValueModel. UpdateValue and PreviewUpdateValue pass values on to the data model's callbacks; the
 * Set methods only change the local value and raise slider events.
 */
using TalleLin.UI.DataModels;
using System;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;
using Common.Infrastructure.Extensions;
using Common.Localizer.Helpers;
using Common.MVVM;
using CyraTo;
using System.Windows.Media;
using System.Collections.Generic;

namespace TalleLin.UI.Models.RightPanel.Instruments
{
    public class InstrumentSliderModel : ObservableItem, ISliderEffectModel
    {
        /// <summary>
        /// Shows the value with no decimals, for example 12.6 as 13.
        /// </summary>
        private const string DefaultValueFormat = "{0:0.}";

        private readonly InstrumentControlDataModel _instrumentControlModel;

        private double _value;

        public bool IsEnabled { get; } = true;
        public bool IsValueChanged { get; private set; }
        public bool IsBackgroundGradient => false;

        public event Action ValueChanged;
        public event Action ValueUIChanged;
        public event Action ValueModelChanged;
        public event Action<bool> IsEnabledChanged;
        public event Action ValueChangedByUser;
        public event Action ValueReset;

        public InstrumentSliderModel(InstrumentControlDataModel instrumentControlModel)
        {
            _instrumentControlModel = instrumentControlModel.OrThrowIfNull(nameof(instrumentControlModel));
            Name = _instrumentControlModel.Name.Translate();
            // A fixed solid colour brush built once per slider from a hex colour string.
            SliderBackground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#505253"));
            Init();
        }

        #region Св-ва

        /// <summary>
        /// Скрыть/показать слайдер
        /// </summary>
        public bool IsHidden => false;

        public string ParamName => string.Empty;

        public string EffectName => string.Empty;

        public string Name { get; }

        public double MinValue => _instrumentControlModel.MinValue;

        public double MaxValue => _instrumentControlModel.MaxValue;

        public double DefaultValue => _instrumentControlModel.DefaultValue;

        /// <summary>
        /// Текущее значение
        /// </summary>
        public double Value
        {
            get => _value;
            // Only an exact change stores the value and raises ValueChanged. Any such change sets
            // IsValueChanged to true, even a change back to the default.
            private set
            {
                if (_value != value)
                {
                    _value = value;
                    IsValueChanged = true;
                    RaiseValueChanged();
                }
            }
        }

        /// <summary>
        /// Значение для визуализации в UI
        /// </summary>
        public double ValueUI => _value;

        /// <summary>
        /// Значение для модели
        /// </summary>
        public double ValueModel => _value;

        #endregion
        public Brush SliderBackground { get; }

        public Brush SliderBackgroundHover { get; }

        public string ValueFormatString => DefaultValueFormat;

        public void PreviewUpdateValue(double nextValue, OverlayPixelsTypeEnum pixelsType = default)
        {
            // Preview only: the stored value stays as it is and no slider event is raised.
            _instrumentControlModel.PreviewValueUpdated.Invoke(nextValue);
        }

		public void UpdateValue(double value, bool saveToHistory = true, bool clearCache = false)
        {
            // Stores the value first, raising ValueChanged if it differs, then hands it to the
            // data model's ValueUpdated callback.
            Value = value;
            _instrumentControlModel.ValueUpdated.Invoke(value);
        }

        public void SetVisualValue(double value)
		{
			// Returns early when the new value is close to the current one, so tiny differences
			// raise no events.
			if (!Value.IsNotCloseTo(value))
				return;		// Isn't Changed
            
            Value = value;
            // Unlike the setter, this recomputes the flag against the default: with a default of
            // 50, setting 70 gives true and setting 50 again gives false.
            IsValueChanged = Value.IsNotCloseTo(DefaultValue);
            RaiseValueChanged();
        }

        public void SetDefaultValue()
        {
            // Reset restores the default and clears IsValueChanged; ValueReset then tells
            // listeners that the reset came through SetDefaultValue.
            Reset();
            ValueReset?.Invoke();
        }

        public void UpdateEnabled(List<IEffectDTO> effects)
        {
        }

        public void Reset()
        {
            Value = DefaultValue;
            IsValueChanged = false;
            RaiseValueChanged();
        }

        /// <summary>
        /// Вызывает событие изменения текущего значения
        /// </summary>
        private void RaiseValueChanged()
        {
            ValueChanged?.Invoke();
        }

        private void Init()
        {
            // Writes the field directly, so no ValueChanged is raised during construction; the
            // flag then compares the default with itself.
            _value = DefaultValue;
            IsValueChanged = Value.IsNotCloseTo(DefaultValue);
        }

        public void SetValueUI(double value)
        {
            // SetValueUI and SetValueModel store the same value and differ only in which extra
            // event follows ValueChanged.
            Value = value;
            ValueUIChanged?.Invoke();
        }

        public void SetValueModel(double value)
        {
            Value = value;
            ValueModelChanged?.Invoke();
        }

        public void UpdateModel(IEffectDTO effect, double? customDefault = default) { }

        public string GetParentFilterName() => Name;

        public void RaiseUserChangedValue() { }

        public void SetIsValueAffectsParent(bool isValueAffectsParent, bool isNeedSetValues) { }
    }
}
