/*
 * Models one slider parameter of a filter, built on an effect DTO that supplies its value,
 * default, range, format and colours, and pushes value changes to the parent filter model. Changes
 * take two paths. PreviewUpdateValue sends live values during a drag without history. UpdateValue
 * commits a value and records undo history, either in an active local history session or in a
 * HistoryEffectParameter whose callback later writes undone values back. The first preview of an
 * edit snapshots the pre-edit value, and the next commit uses it as the history entry's old value.
 * SetVisualValue, UpdateModel and Reset change the stored value and raise ValueChanged without
 * calling the filter.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Common.Core.DTO;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Common.Collections;
using Common.Infrastructure.DataModels.History;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Interfaces.Instruments;
using Common.Localizer.Helpers;
using CyraTo;
using System.Windows.Media;
using Unity;
using Common.UI.Colors;

namespace FenteNo.Filters.Models
{
    public abstract class EffectModel : ISliderEffectModel
    {
        #region Fields

        private readonly ILocalHistoriesManager _localHistoriesManager;
        private readonly IModeManager _modeManager;

        /// <summary>
        /// Backing value. Writing it directly, as Reset and SetVisualValue do, skips the filter
        /// call that UpdateValue makes.
        /// </summary>
        private double _value;
        private double _defaultValue;
        /// <summary>
        /// Last value counted as committed. SetEffectValue creates no global history entry when the
        /// new value is close to it, so committing an unchanged value adds no undo step.
        /// </summary>
        private double _addedValueToHistory;

        /// <summary>
        /// Snapshot of the value before the current edit. It becomes the old value in history
        /// entries and is paired with the mipl snapshot below.
        /// </summary>
        private double _historyValue;
        private float _historyMiplValue;

        private readonly EffectAnalyticsTracker _effectAnalyticsTracker;

        /// <summary>
        /// True when the next edit should take a fresh snapshot. PreviewUpdateValue and Reset(true)
        /// clear it so a series of previews keeps the pre-drag value, and UpdateValue sets it back
        /// after committing.
        /// </summary>
        private bool _isNeedSave = true;

        #endregion

        #region Constructors

        protected EffectModel(IFilterModel filter,
            IEffectDTO effect,
            ILocalHistoriesManager localHistoriesManager,
            IModeManager modeManager)
        {
            _modeManager = modeManager;
            _localHistoriesManager = localHistoriesManager;

            // The tracker is resolved from the global container at construction, not passed in
            // like the managers.
            _effectAnalyticsTracker = IOContainer.Instance.Resolve<EffectAnalyticsTracker>();

            ParentFilter = filter;
            EffectData = effect;

            _value = EffectData.Value;

            // A gradient needs at least two colours; a single colour gives a solid brush from
            // GetSliderBackground.
            IsBackgroundGradient = EffectData.SliderBackgroundList != null && EffectData.SliderBackgroundList.Count > 1;
            SliderBackground = GetSliderBackground(EffectData.SliderBackgroundList);
            // With any colour list the hover brush equals the normal background, so a coloured
            // slider looks the same on hover; without one the shared hover colour is used.
            SliderBackgroundHover = EffectData.SliderBackgroundList?.HasItems() == true ? SliderBackground : ColorsStorage.Filter.SliderBackgroundHover;
            _defaultValue = EffectData.Default;

            // Computed after _value is loaded from the DTO at the top, so a DTO holding a
            // non-default value starts marked as changed.
            IsValueChanged = Value.IsNotCloseTo(DefaultValue);
            // Seeding this with the DTO value means committing that same value later creates no
            // history entry.
            _addedValueToHistory = EffectData.Value;

            IsValueAffectsParent = true;

            // EffectData is already assigned, so the DTO's UI converter, if any, is applied to the
            // starting value.
            SetValueUI(_value);
        }

        #endregion

        #region Events

        public event Action ValueChanged;
        public event Action ValueUIChanged;
        public event Action ValueModelChanged;
        public event Action<bool> IsEnabledChanged;
        public event Action ValueChangedByUser;
        public event Action BeforeValueChangeByUser;

        #endregion

        #region Properties

        /// <summary>
        /// Wraps the DTO number format into a composite format, for example "0.00" becomes
        /// "{0:0.00}"; a null format gives null.
        /// </summary>
        public virtual string ValueFormatString => EffectData.NumberFormat == null
            ? null
            : "{0:" + EffectData.NumberFormat + "}";

        public bool IsHidden => EffectData.IsHidden;

        public string ParamName => EffectData.ParamName;

        public string EffectName => EffectData.EffectName;

        public string Name => EffectData.Name;

        public double MinValue => EffectData.MinValue;

        public double MaxValue => EffectData.MaxValue;

        public double DefaultValue => _defaultValue;

        public Brush SliderBackground { get; }

        public Brush SliderBackgroundHover { get; }

        public bool IsEnabled { get; protected set; } = true;

        public double Value
        {
            get => _value;
            // Updates the changed flag and raises ValueChanged but never calls the filter; callers
            // that need the filter call it themselves.
            protected set
            {
                _value = value;
                SetIsValueChanged(_value);
                RaiseValueChanged();
            }
        }

        public double ValueUI { get; private set; }

        public double ValueModel { get; private set; }

        public bool IsValueChanged { get; private set; }

        public bool IsValueAffectsParent { get; private set; }

        public bool IsBackgroundGradient { get; private set; }

        private IEffectDTO EffectData { get; set; }

        private IFilterModel ParentFilter { get; }

        #endregion

        #region Public methods

        /// <summary>
        /// Live change during a drag: switch mode if needed, snapshot once, send a preview to the
        /// filter, then store the value. For example, a drag from 10 through 12 to 15 keeps 10 as
        /// _historyValue because only the first preview snapshots.
        /// </summary>
        public void PreviewUpdateValue(double nextValue, OverlayPixelsTypeEnum pixelsType = default)
        {
            // Wait() blocks the caller until the mode switch finishes, so the filter is in the
            // right mode before it gets the value.
            _modeManager.ChangeModeIfNeedAsync(ParentFilter.FilterType).Wait();

            if (_isNeedSave)
            {
                _historyValue = Value;
                _historyMiplValue = EffectData.GetMiplValue();
                _isNeedSave = false;
            }

            SetIsValueChanged(nextValue);

            PreviewSetEffectParameter(nextValue, pixelsType);

            // Assigned after the preview call, so ValueChanged subscribers run after the filter
            // has received the value.
            Value = nextValue;

            ParentFilter.RaiseFilterUpdated();
        }

        /// <summary>
        /// Swaps in a new DTO and default and shows its value without calling the filter.
        /// customDefault, when given, overrides the DTO default. _addedValueToHistory is reset so
        /// an immediate commit of the same value adds no history.
        /// </summary>
        public virtual void UpdateModel(IEffectDTO effect, double? customDefault = null)
        {
            _defaultValue = customDefault ?? effect.Default;
            EffectData = effect;

            SetVisualValue(effect.Value);
            _addedValueToHistory = EffectData.Value;
        }

        /// <summary>
        /// Commits a value. The history entry spans from the snapshot to this value. Continuing the
        /// drag example: previews left _isNeedSave false with snapshot 10, so a commit of 15
        /// records 10 to 15 and re-arms the snapshot for the next edit.
        /// </summary>
        public virtual void UpdateValue(double value, bool saveToHistory = true, bool clearCache = false)
        {
            _modeManager.ChangeModeIfNeedAsync(ParentFilter.FilterType).Wait();

            // A snapshot is taken here only when no preview or Reset(true) took one first.
            if (_isNeedSave)
            {
                _historyValue = Value;
                _historyMiplValue = EffectData.GetMiplValue();
            }

            _isNeedSave = true;

            SetIsValueChanged(value);
                 
            SetEffectValue(value, saveToHistory);

            // Analytics get the rounded value, see ValueToString.
            SaveAnalyticsData(ValueToString(value));

            ParentFilter.RaiseFilterUpdated();
        }

        /// <summary>
        /// Changes only the shown value. Values within the closeness tolerance of the current one
        /// raise nothing.
        /// </summary>
        public void SetVisualValue(double value)
        {
            if (_value.IsNotCloseTo(value))
            {
                _value = value;
                SetIsValueChanged(Value);
                RaiseValueChanged();
            }
        }

        /// <summary>
        /// Resets with a history snapshot of the current value and leaves _addedValueToHistory
        /// unchanged. The next UpdateValue of the default therefore records the old value as the
        /// undo target.
        /// </summary>
        public void SetDefaultValue()
        {
            Reset(true);
        }

        /// <summary>
        /// Evaluates the DTO dependency predicate against sibling effects. Only effects with the
        /// same EffectName whose ParamName appears in double quotes inside the predicate text are
        /// included, keyed by ParamName. A true query result means disabled. An empty predicate
        /// leaves IsEnabled as it is.
        /// </summary>
        public void UpdateEnabled(List<IEffectDTO> effects)
        {
            var predicate = EffectData.Dependencies.LinqPredicate;

            if (string.IsNullOrEmpty(predicate))
            {
                return;
            }

            var queryableDictionary = effects
                .Where(x => x.EffectName == EffectData.EffectName)
                .Where(x => predicate.Contains($@"""{x.ParamName}"""))
                .ToSafeIndexerDictionary(x => x.ParamName)
                .ToQueryableObject();

            var isDisabled = queryableDictionary.QueryAll(predicate);

            RaiseIsEnabledChanged(!isDisabled);
        }

        #endregion

        #region Value change notifications

        /// <summary>
        /// Raises the event before storing the flag, so handlers reading IsEnabled still see the
        /// old state. Repeating the same state raises nothing.
        /// </summary>
        public void RaiseIsEnabledChanged(bool isEnabled)
        {
            if (IsEnabled != isEnabled)
            {
                IsEnabledChanged?.Invoke(isEnabled);
                IsEnabled = isEnabled;
            }
        }

        #endregion

        #region Internal methods

        public void Reset()
        {
            Reset(false);
        }

        /// <summary>
        /// Получить назанчение значения слайдера
        /// </summary>
        private static Brush GetSliderBackground(List<string> colorsList)
        {
            // No colours falls back to the shared default slider background.
            if (colorsList == null || colorsList.Count == 0)
            {
                return ColorsStorage.Filter.SliderBackground;
            }

            var count = colorsList.Count;

            if (count == 1)
            {
                return ColorsConverter.FromHex(colorsList[0]);
            }

            var gradientBrush = new LinearGradientBrush();

            // Stops are spread evenly by index: three colours get positions 0, 0.5 and 1. Count is
            // at least 2 here, so count - 1 is never zero.
            for (var i = 0; i < count; i++)
            {
                try
                {
                    var color = ColorsConverter.FromHex(colorsList[i]).Color;
                    var position = (double)i / (count - 1);
                    gradientBrush.GradientStops.Add(new GradientStop(color, position));
                }
                catch (Exception)
                {
                    // A colour that fails to parse is skipped. The remaining stops keep their
                    // index-based positions, so they are not re-spread.
                    Common.Infrastructure.Logics.Loggers.Log.Warning($@"Color corrupted in list {colorsList[i]}");
                }
            }
            return gradientBrush;
        }

        /// <summary>
        /// Pushes the current value to the filter only when isNeedSetValues is true and the flag
        /// turns from false to true. The push carries no history entry.
        /// </summary>
        public void SetIsValueAffectsParent(bool isValueAffectsParent, bool isNeedSetValues)
        {
            var wasValueAffectsParent = IsValueAffectsParent;
            IsValueAffectsParent = isValueAffectsParent;

            //VSW-2590 there was an effect even if default value
            if (isNeedSetValues
                && IsValueAffectsParent
                && wasValueAffectsParent != isValueAffectsParent)
            {
                SetEffectParameter(Value, null);
            }
        }

        #endregion

        #region Internal private methods
        /// <summary>
        /// Analytics are sent only when the parent filter's DTO has a non-empty original name.
        /// </summary>
        public virtual void SaveAnalyticsData(string value)
        {
            if (!string.IsNullOrEmpty(GetParentFilterName()))
            {
                _effectAnalyticsTracker.TrackEffectChange(EffectData, value);
            }
        }

        /// <summary>
        /// Restores the default and raises ValueChanged without calling the filter. With true, it
        /// snapshots the current value for a later commit's history. With false, it marks the
        /// default as already committed, so committing it adds no history.
        /// </summary>
        private void Reset(bool isNeedSaveToHistory)
        {
            if (isNeedSaveToHistory)
            {
                _historyValue = Value;
                _historyMiplValue = EffectData.GetMiplValue();
                _isNeedSave = false;
            }

            _value = DefaultValue;

            if (!isNeedSaveToHistory)
            {
                _addedValueToHistory = DefaultValue;
            }           

            IsValueChanged = false;

            RaiseValueChanged();
        }

        private void SetIsValueChanged(double newValue)
        {
            IsValueChanged = newValue.IsNotCloseTo(DefaultValue);
        }

        #region ValueChanged

        private void RaiseValueChanged()
        {
            ValueChanged?.Invoke();
        }

        #endregion

        #region Set Values

        /// <summary>
        /// History is skipped when the value matches the last committed one, even if saveToHistory
        /// is true. The local branch, however, only checks saveToHistory.
        /// </summary>
        private void SetEffectValue(double value, bool saveToHistory)
        {
            var isHistoryNeed = saveToHistory;

            if (_addedValueToHistory.IsCloseTo(value))
            {
                isHistoryNeed = false;
            }

            // Set before either branch, so ValueChanged fires before the filter receives the
            // committed value.
            Value = value;

            // If local history session started history params added to local history session instead of global history
            if (_localHistoriesManager.IsLocalHistoryStarted & saveToHistory)
            {
                // The local session gets the new and old values plus a callback it can use to
                // re-apply either. The same callback then applies the new value now.
                _localHistoriesManager.AddSetParam(value, _historyValue, SetValueForLocalUndoRedo);

                SetValueForLocalUndoRedo(value);
            }
            else
            {
                // Without a needed history entry, null is passed and the filter gets the value
                // with no undo record.
                var instrumentHistory = isHistoryNeed
                    ? new HistoryEffectParameter(_historyValue,
                        value,
                        _historyMiplValue,
                        Name?.Translate(),
                        SetValueFromUndoRedo)
                    : null;

                SetEffectParameter(value, instrumentHistory, isHistoryNeed);
                SetVisualValue(value);
            }

            _addedValueToHistory = value;
        }

        /// <summary>
        /// Shared by local undo/redo and the immediate local apply. It always asks for high
        /// resolution and notifies the filter.
        /// </summary>
        private void SetValueForLocalUndoRedo(double value)
        {
            SetVisualValue(value);
            SetEffectParameter(value, null, true);
            ParentFilter.RaiseFilterUpdated();
        }

        /// <summary>
        /// Undo/redo callback. It is ignored when the value already matches or when the filter's
        /// EditId no longer equals the recorded editId. It writes to the DTO and the filter's
        /// effect list instead of calling SetEffectParameter.
        /// </summary>
        private void SetValueFromUndoRedo(string editId, double newValue)
        {
            if (Value.IsNotCloseTo(newValue)
                && ParentFilter.EditId == editId)
            {
                _modeManager.ChangeModeIfNeedAsync(ParentFilter.FilterType).Wait();

                SetVisualValue(newValue);
                SetValueToModel(newValue);
                ParentFilter.RaiseFilterUpdated();
            }
        }

        /// <summary>
        /// Requires EffectData to be an EffectDTO; with any other type the as-cast yields null
        /// before the assignment.
        /// </summary>
        private void SetValueToModel(double newValue)
        {
            (EffectData as EffectDTO).Value = newValue;

            ParentFilter.UpdateEffect(EffectData);
        }

        /// <summary>
        /// Falls back to the raw value when there is no DTO or no UI converter.
        /// </summary>
        public void SetValueUI(double value)
        {
            ValueUI = EffectData?.ConverterToUI?.Invoke(value, EffectData) ?? value;

            ValueUIChanged?.Invoke();
        }

        public void RaiseUserChangedValue()
        {
            ValueChangedByUser?.Invoke();
        }

        /// <summary>
        /// Reverse of SetValueUI: converts a UI value to the model scale, with the same raw-value
        /// fallback.
        /// </summary>
        public void SetValueModel(double value)
        {
            ValueModel = EffectData?.ConverterFromUIToModel?.Invoke(value, EffectData) ?? value;

            ValueModelChanged?.Invoke();
        }

        #endregion

        #region Request to filter

        public string GetParentFilterName() => ParentFilter.GetDTO()?.NameOriginal;

        /// <summary>
        /// When IsValueAffectsParent is false, preview values are kept locally and never reach the
        /// filter.
        /// </summary>
        private void PreviewSetEffectParameter(double nextValue, OverlayPixelsTypeEnum pixelsType)
        {
            if (IsValueAffectsParent)
            {
                //сделал так, чтобы при скипе дефолтных значений не лез в фильтр и не перегревал видюху
                ParentFilter.PreviewSetEffectParameter(EffectData, nextValue, pixelsType);
            }
        }

        /// <summary>
        /// Same gate as the preview: nothing reaches the filter unless IsValueAffectsParent is
        /// true.
        /// </summary>
        private void SetEffectParameter(double value, HistoryEffectParameter historyParameter, bool enableHighResolution = false)
        {
            if (IsValueAffectsParent)
            {
                //сделал так, чтобы при скипе дефолтных значений не лез в фильтр и не перегревал видюху
                ParentFilter.SetEffectParameter(EffectData, value, enableHighResolution, historyParameter);
            }
        }

        #endregion

        /// <summary>
        /// Math.Round uses banker's rounding here: 12.6 gives "13" and 2.5 gives "2". The invariant
        /// culture keeps the text the same on every machine.
        /// </summary>
        private static string ValueToString(double value)
        {
            return Math.Round(value).ToString(CultureInfo.InvariantCulture);
        }

        #endregion
    }
}
