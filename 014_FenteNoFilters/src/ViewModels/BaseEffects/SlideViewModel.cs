/*
 * Binds a slider control to an EffectModel. Writing Value commits through UpdateValue. Writing
 * ValueUI previews through PreviewUpdateValue and records a history argument. Model's ValueChanged
 * refreshes both bindings. Depending on the slider type given to SetSliderType, values also go to
 * brush or radial gradient settings and to their history. SetBlenderInfo must supply a BlenderInfo
 * before SetValueByUI or the history routing runs, since both cast it. The editing-started and
 * editing-ended commands pair up to choose between adding and updating a history entry.
 */
using System;
using System.Globalization;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;
using Common.Infrastructure.DataModels.History;
using CyraTo;
using Prism.Commands;
using FenteNo.Filters.Models;
using Common.MVVM.ViewModels;
using Common.Settings.Interfaces.BrushSettings;
using Common.Settings.Interfaces.RadialGradient;
using Common.Settings.Models.BrushSettings;
using Common.Settings.Models.RadialGradient;
using Common.Filters.ControlsProperty.Arguments;
using Common.Filters.EventArguments;
using Common.Infrastructure.Extensions;

namespace FenteNo.Filters.ViewModels.BaseEffects
{
    public class SlideViewModel : BaseViewModel
    {
        #region Fields

        private bool _isSlideDragged;
        /// <summary>
        /// When true, the next history routing call is swallowed and the flag is cleared.
        /// </summary>
        private bool _isValueFromOutside;
        /// <summary>
        /// Set when quick editing ends, so the next user-driven SetValueByUI is skipped once.
        /// </summary>
        private bool _isEditingEnd;
        private string _integerFormatString;
        /// <summary>
        /// Value captured at quick-edit start, compared with the value at quick-edit end.
        /// </summary>
        private double _oldValue;
        private SliderType _sliderType;
        private IBlenderInfo _blenderInfo;

        #endregion

        #region Constructors

        public SlideViewModel(EffectModel model)
        {
            Model = model;
            // Any model value change, including undo and reset, refreshes both Value and ValueUI
            // bindings.
            Model.ValueChanged += OnValueChanged;

            EditingStartedCommand = new DelegateCommand(PositionCursorInQuickEditTB);
            EditingEndedCommand = new DelegateCommand(PositionCursorInQuickEditTBWithEditingEnd);
        }

        #endregion

        #region Commands

        public DelegateCommand EditingStartedCommand { get; }

        public DelegateCommand EditingEndedCommand { get; }

        #endregion

        #region Properties

        public EffectModel Model { get; }

        public bool IsSlideDragged
        {
            get => _isSlideDragged;
            set
            {
                _isSlideDragged = value;
                // Runs on every set; only a true value captures StartValue.
                OnStartSlideDragged();
            }
        }

        /// <summary>
        /// Начальное значение слайдера при начале перетаскивания слайдера
        /// </summary>
        public double StartValue { get; set; }

        /// <summary>
        /// Ranges wider than 2 step by whole units and others by hundredths: 0..100 gives 1, 0..1
        /// gives 0.01, and exactly 2 gives 0.01.
        /// </summary>
        public double Step => Model.MaxValue - Model.MinValue > 2 ? 1.0 : 0.01;

        /// <summary>
        /// Изменятся сразу? Сразу - RedirectorControl
        /// </summary>
        public double LargeStep => Step == 1 ? 1 : 0.2;

        /// <summary>
        /// Формат строки отображения
        /// </summary>
        public virtual string StringFormat => "{0:0}";

        public virtual string ValueAsString => string.Format(StringFormat, ConvertValue(Value));

        public string ValueUIAsString => string.Format(StringFormat, ConvertValue(ValueUI));

        /// <summary>
        /// Значение для отображения в UI
        /// </summary>
        public double ValueUI
        {
            get => Model.ValueUI;
            set
            {
                // The model value is set from the incoming value before it is compared with the
                // current ValueUI.
                Model.SetValueModel(value);

                // Previews only when the value differs from the model's current ValueUI; equal
                // values skip the filter.
                if (value.IsNotCloseTo(Model.ValueUI))
                {
                    Model.PreviewUpdateValue(value);
                }

                // Raised even when no preview happened, so user-change handlers see every set.
                Model.RaiseUserChangedValue();
                // After a user change, history gets the new UI value next to StartValue as the old
                // value, and StartValue then follows.
                EffectValueChangedByUser(new HistoryEffectArgument(Model.ParamName, GetHistoryValue(), value, StartValue, Value));

                StartValue = value;
            }
        }

        public FilterItemType Type => FilterItemType.Slider;

        /// <summary>
        /// Значение реальное (для UI)
        /// </summary>
        public double Value
        {
            get => Model.Value;
            set
            {
                // The 0.00001 tolerance avoids a commit, and so a history entry, for rounding
                // noise from the control.
                if (Math.Abs(Model.Value - value) > 0.00001)
                {
                    Model.UpdateValue(value);
                }
            }
        }

        public virtual double MinimumValue => Model.MinValue;

        public virtual double MaximumValue => Model.MaxValue;

        public virtual double DefaultValue => Model.DefaultValue;

        public virtual string Name => LocalizeParameterName(Model?.EffectName, Model?.Name);

        #endregion

        #region Public methods

        /// <summary>
        /// A null mode is ignored; any other mode is committed through Value like a user change.
        /// </summary>
        public void UpdateBlendingModeValue(int? iMode)
        {
            if (iMode == null)
            {
                return;
            }

            Value = iMode.Value;
        }

        public void SetSliderType(SliderType sliderType)
        {
            _sliderType = sliderType;
        }

        public void SetBlenderInfo(IBlenderInfo colorBlenderInfo)
        {
            _blenderInfo = colorBlenderInfo;
        }
        /// <summary>
        /// Non-double input is ignored. The cast to int truncates, so 45.9 becomes 45. Slider types
        /// not listed in the switch leave all settings untouched.
        /// </summary>
        public void SetValueByUI(object nextValue, bool isUserChangedValue)
        {
            if (nextValue is not double value)
            {
                return;
            }

            // Right after quick editing ends, the first user-driven value is dropped once and the
            // flag cleared.
            if (_isEditingEnd
                && isUserChangedValue)
            {
                _isEditingEnd = false;
                return;
            }

            // Read before the switch, so even slider types that need no layer require a
            // BlenderInfo here.
            var layerId = ((BlenderInfo)_blenderInfo).LayerId;
            var layerColorType = ((BlenderInfo)_blenderInfo).LayerColorType;

            switch (_sliderType)
            {
                case SliderType.Opacity:
                    BrushSettings.Instance.OpacityPercentage = (int)value;
                    // Only opacity applies its new setting to the layer immediately.
                    BrushSettings.Instance.SetVisual(layerId, layerColorType);
                    break;
                case SliderType.Flow:
                    BrushSettings.Instance.FlowPercentage = (int)value;
                    break;
                case SliderType.Diameter:
                    BrushSettings.Instance.DiameterPercentage = (int)value;
                    break;
                case SliderType.Spacing:
                    BrushSettings.Instance.SpacingPercentage = (int)value;
                    break;
                case SliderType.InnerRadius:
                    RadialGradientSettings.Instance.InnerCirclePercentage = (int)value;
                    break;
                case SliderType.OuterRadius:
                    RadialGradientSettings.Instance.OuterCirclePercentage = (int)value;
                    break;
                case SliderType.Rotation:
                    RadialGradientSettings.Instance.RotationPercentage = (int)value;
                    break;
                case SliderType.Offset:
                    RadialGradientSettings.Instance.OffsetPercentage = (int)value;
                    break;
                case SliderType.Gradient:
                    // Gradient requires the blender info to be a RadialGradientSettings instance,
                    // not the shared singleton used above.
                    var radialSettings = (RadialGradientSettings)_blenderInfo;
                    radialSettings.GradientIntensityPercentage = (int)value;
                    radialSettings.OnGetValuesFromUi();
                    break;
            }
        }

        #endregion

        #region Internal private methods

        /// <summary>
        /// Quick-edit start: records the format choice and the value to compare against when
        /// editing ends.
        /// </summary>
        private void PositionCursorInQuickEditTB()
        {
            // Следующий блок нужен для выведения текста в поле редактирования на текущий момент, чтобы его не приходилось выводить в таблице PositionCursorInQuickEditTBWithEditingEnd
            // имено ->
            _integerFormatString = IsIntegerFormatString(out _) ? "{0:0}" : "{0}";
            _oldValue = Value;
        }

        /// <summary>
        /// Положение курсора в участке слайдера для редактирования, нужно для запуска функции EffectValueChangedByUser или EffectValueChangedByUserUnselect
        /// <br>после изменения положения курсора, после PositionCursorInQuickEditTB</br>
        /// </summary>
        private void PositionCursorInQuickEditTBWithEditingEnd()
        {
            // Arms the one-time skip in SetValueByUI.
            _isEditingEnd = true;
            var newValue = Value;

            // Формирует номер формата формат строки STRINGFORMAT из int в float
            _integerFormatString = IsIntegerFormatString(out _) ? "{0:0}" : "{0}";

            var newHistoryValue = GetHistoryValue();
            var curValue = ValueUI;

            // With the format string assigned just above, a value close to the one at editing
            // start goes to EffectValueChangedByUser, and a changed value goes to the update
            // variant with the unselect flag set.
            if (_integerFormatString != null && _oldValue.IsCloseTo(newValue)) // STRINGFORMAT как float
            {
                EffectValueChangedByUser(new HistoryEffectArgument(Model.ParamName, newHistoryValue, curValue, _oldValue, Value));
            }
            else if (_integerFormatString == null && Math.Floor(_oldValue).IsCloseTo(Math.Floor(newValue))) // STRINGFORMAT как int
            {
                EffectValueChangedByUser(new HistoryEffectArgument(Model.ParamName, newHistoryValue, curValue, _oldValue, Value));
            }
            else
            {
                EffectValueChangedByUserUnselect(new HistoryEffectArgument(Model.ParamName, newHistoryValue, curValue, _oldValue, Value, true));
            }
        }
        #endregion

        /// <summary>
        /// Notifies both bound properties; the string properties are not notified here.
        /// </summary>
        public virtual void UpdateView()
        {
            OnPropertyChanged(() => Value);
            OnPropertyChanged(() => ValueUI);
        }

        /// <summary>
        /// Определить формат строки
        /// </summary>
        private bool IsIntegerFormatString(out string integerFormatString)
        {
            integerFormatString = Model.ValueFormatString;
            // True only for a format made of "{0:", zeros and "}", such as "{0:00}".
            var zerosCount = Math.Max(0, (integerFormatString?.Length ?? 0) - "{0:}".Length);
            // Example: "{0:00}" gives two zeros and matches, "{0:0.0}" does not. A null format
            // gives zero zeros and is compared with "{0:}", which null never equals.
            bool isIntegerFormatString = Equals(integerFormatString, $@"{{0:{new string('0', zerosCount)}}}");

            return isIntegerFormatString;
        }

        private void OnValueChanged()
        {
            UpdateView();
        }

        private void OnStartSlideDragged()
        {
            // Only the start of a drag records StartValue; releasing the slider leaves it
            // unchanged.
            if (_isSlideDragged)
            {
                StartValue = Value;
            }
        }

        private void EffectValueChangedByUser(HistoryEffectArgument e)
        {
            if (_isValueFromOutside)
            {
                _isValueFromOutside = false;
                return;
            }

            var layerId = ((BlenderInfo)_blenderInfo).LayerId;
            var layerColorType = ((BlenderInfo)_blenderInfo).LayerColorType;

            // Adds a new history entry for the slider type. Gradient and unlisted types record
            // nothing.
            switch (_sliderType)
            {
                case SliderType.Opacity:
                    HistoryInfo.SetBrushOpacityHistory(e);
                    break;
                case SliderType.Flow:
                    HistoryInfo.SetBrushFlowHistory(e);
                    break;
                case SliderType.Diameter:
                    HistoryInfo.SetBrushDiameterHistory(e);
                    break;
                case SliderType.Spacing:
                    HistoryInfo.SetBrushSpacingHistory(e);
                    break;
                case SliderType.InnerRadius:
                    HistoryInfo.SetRadialInnerSizeHistory(e, layerId, layerColorType);
                    break;
                case SliderType.OuterRadius:
                    HistoryInfo.SetRadialOuterSizeHistory(e, layerId, layerColorType);
                    break;
                case SliderType.Rotation:
                    HistoryInfo.SetRadialRotationHistory(e, layerId, layerColorType);
                    break;
                case SliderType.Offset:
                    HistoryInfo.SetRadialOffsetHistory(e, layerId, layerColorType);
                    break;
            }
        }

        /// <summary>
        /// Обновление истории изменения значения UI <br></br>
        /// Положение курсора в участке слайдера для редактирования <br></br>
        /// нужно для запуска функции EffectValueChangedByUser или EffectValueChangedByUserUnselect <br></br>
        /// после изменения положения курсора, после PositionCursorInQuickEditTB
        /// </summary>
        /// <param name="e"></param>
        protected void EffectValueChangedByUserUnselect(HistoryEffectArgument e)
        {
            // Counterpart of EffectValueChangedByUser that updates an existing history entry
            // instead of adding one, with the same skip flag and type routing.
            if (_isValueFromOutside)
            {
                _isValueFromOutside = false;
                return;
            }

            var layerId = ((BlenderInfo)_blenderInfo).LayerId;
            var layerColorType = ((BlenderInfo)_blenderInfo).LayerColorType;

            switch (_sliderType)
            {
                case SliderType.Opacity:
                    HistoryInfo.UpdateBrushOpacityHistory(e);
                    break;
                case SliderType.Flow:
                    HistoryInfo.UpdateBrushFlowHistory(e);
                    break;
                case SliderType.Diameter:
                    HistoryInfo.UpdateBrushDiameterHistory(e);
                    break;
                case SliderType.Spacing:
                    HistoryInfo.UpdateBrushSpacingHistory(e);
                    break;
                case SliderType.InnerRadius:
                    HistoryInfo.UpdateRadialInnerSizeHistory(e, layerId, layerColorType);
                    break;
                case SliderType.OuterRadius:
                    HistoryInfo.UpdateRadialOuterSizeHistory(e, layerId, layerColorType);
                    break;
                case SliderType.Rotation:
                    HistoryInfo.UpdateRadialRotationHistory(e, layerId, layerColorType);
                    break;
                case SliderType.Offset:
                    HistoryInfo.UpdateRadialOffsetHistory(e, layerId, layerColorType);
                    break;
            }
        }
        /// <summary>
        /// Builds "value;EffectName;ParamName" with the current culture, so 0.5 becomes "0,5" where
        /// the comma is the decimal separator.
        /// </summary>
        private string GetHistoryValue()
        {
            return $"{Value.ToString(CultureInfo.CurrentCulture)};{Model.EffectName};{Model.ParamName}";
        }
    }
}
