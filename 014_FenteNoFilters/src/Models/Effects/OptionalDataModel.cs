/*
 * Effect model for object values, read from and written to the effect DTO's OptionalData and
 * OptionalDataInfo. Two fields hold the last applied data and info, and UpdateValue reads them as
 * the "original" side of each undo record before overwriting them. A change goes to the local
 * history manager when one is started. Otherwise it goes to the parent filter with a
 * HistoryEffectOptionalParameter, whose callback re-applies values on undo or redo.
 */
using Common.Filters.Interfaces;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Interfaces.Instruments;
using Common.Localizer.Helpers;
using Unity;
using Unity.Resolution;
using System;
using System.Collections.Generic;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.DataModels.History;
using Common.Core.Extensions;

namespace FenteNo.Filters.Models.Effects
{
    public class OptionalDataModel<T> : IValueEffectModel<T> where T : class
    {
        private readonly ILocalHistoriesManager _localHistoriesManager;
        /// <summary>
        /// Captured once at construction; Reset restores the info to this value.
        /// </summary>
        private readonly string _optionalDataInfoOriginal;

        private readonly EffectAnalyticsTracker _effectAnalyticsTracker;

        /// <summary>
        /// Previous data and info used for history records. UpdateModel, SetValue,
        /// SetOptionalDataInfo and Reset keep them current.
        /// </summary>
        private string _historyOptionalDataInfo;
        private object _historyOptionalData;

        public event Action ValueChanged;
        public event Action ValueRecreated;

        internal IEffectDTO EffectData { get; private set; }

        internal IFilterModel ParentFilter { get; }

        public bool IsValueChanged => EffectData.IsEffectChanged();

        public event Action ValueChangedByUser;

        public OptionalDataModel(IFilterModel filter, IEffectDTO effect, ILocalHistoriesManager localHistoriesManager)
        {
            _localHistoriesManager = localHistoriesManager;
            _effectAnalyticsTracker = IOContainer.Instance.Resolve<EffectAnalyticsTracker>();

            ParentFilter = filter;
            EffectData = effect;
            _optionalDataInfoOriginal = EffectData.OptionalDataInfo;
        }

        public bool IsHidden => EffectData.IsHidden;

        public string Name => EffectData.Name;

        public string ParamName => EffectData.ParamName;

        public string EffectName => EffectData.EffectName;

        /// <summary>
        /// Always null, because T is a reference type; OptionalDataDefault is what Reset restores.
        /// </summary>
        public T DefaultValue => default(T);

        public string OptionalDataInfo => EffectData.OptionalDataInfo;

        /// <summary>
        /// Null when the stored data is not a T.
        /// </summary>
        public T Value => EffectData.OptionalData as T;

        public void UpdateModel(IEffectDTO effect, double? customDefault = null)
        {
            // A null effect leaves both history fields null.
            _historyOptionalData = effect?.OptionalData;
            _historyOptionalDataInfo = effect?.OptionalDataInfo;

            EffectData = effect;
            RaiseValueChanged();
        }

        public void PreviewUpdateValue(object newOptionalData)
        {
            ParentFilter.PreviewSetOptionalData(EffectData, newOptionalData);
        }

        public void UpdateValue(T value = null, bool saveToHistory = true, bool clearCache = false)
        {
            // Read before SetValue below, which overwrites the history data with the new value.
            object originalValue = _historyOptionalData;
            string originalOptionalDataInfo = _historyOptionalDataInfo;

            // With a null value, or with saveToHistory false, the DTO is not written here, but the
            // value still reaches the parent filter below.
            if (value != null && saveToHistory)
            {
                SetValue(value);
                RaiseValueChanged();
            }

            // Local-history path: registers the new and previous values with the local manager,
            // applies the value at once and skips the global history entry.
            if (_localHistoriesManager.IsLocalHistoryStarted && saveToHistory)
            {
                _localHistoriesManager.AddSetOptionalParam(value, originalValue, SetValueForLocalUndoRedo);
                SetValueForLocalUndoRedo(value);
                return;
            }

            HistoryEffectOptionalParameter historyEffectOptionalParameter = null;
            if (saveToHistory)
            {
                historyEffectOptionalParameter = new HistoryEffectOptionalParameter(
                    value,
                    originalValue,
                    EffectData?.OptionalDataInfo,
                    originalOptionalDataInfo,
                    SetValueFromUndoRedo,
                    ParentFilter?.NameOriginal?.Translate());
            }

            // historyEffectOptionalParameter stays null when saveToHistory is false.
            ParentFilter.SetOptionalData(EffectData, value, historyEffectOptionalParameter);
            ParentFilter.RaiseFilterUpdated();
        }

        public void SetOptionalDataInfo(string optionalDataInfo)
        {
            // A null info or a missing DTO makes this call do nothing, analytics included.
            if (EffectData != null && optionalDataInfo != null)
            {
                _historyOptionalDataInfo = EffectData.OptionalDataInfo;
                EffectData.OptionalDataInfo = optionalDataInfo;
                SaveAnalyticsData(optionalDataInfo);
            }
        }

        public void SetVisualValue(double value = 0)
        {
            RaiseValueChanged();
        }

        public void SetDefaultValue()
        {
            Reset();
        }

        public void UpdateEnabled(List<IEffectDTO> effects)
        {
        }

        public void Reset()
        {
            // Clears the history data and restores the default data and the constructor-time info,
            // without touching either history manager. Listeners get ValueChanged and then
            // ValueRecreated.
            _historyOptionalData = null;
            _historyOptionalDataInfo = _optionalDataInfoOriginal;

            EffectData.OptionalData = EffectData.OptionalDataDefault;
            EffectData.OptionalDataInfo = _optionalDataInfoOriginal;
            RaiseValueChanged();
            RaiseValueRecreated();
        }

        private void SetValueForLocalUndoRedo(object value)
        {
            ParentFilter.SetOptionalData(EffectData, value, null);
            ParentFilter.RaiseFilterUpdated();
        }

        private void SetValueFromUndoRedo(string editId, object optionalData, string optionalDataInfo)
        {
            // Applied only when IsNotCloseTo holds for the incoming data and the record's editId
            // equals the filter's current EditId; otherwise nothing happens.
            if (EffectData.IsNotCloseTo(optionalData) && ParentFilter.EditId == editId)
            {
                SetValue(optionalData as T);
                SetOptionalDataInfo(optionalDataInfo);
                RaiseValueChanged();
                ParentFilter.UpdateEffect(EffectData);
                ParentFilter.RaiseFilterUpdated();
            }
        }

        private void RaiseValueChanged()
        {
            ValueChanged?.Invoke();
        }

        private void RaiseValueRecreated()
        {
            ValueRecreated?.Invoke();
        }

        public string GetParentFilterName()
        {
            return ParentFilter.GetDTO().NameOriginal;
        }

        public void ResetParentFilter()
        {
            ParentFilter.Reset();
        }

        public void RaiseUserChangedValue()
        {
            ValueChangedByUser?.Invoke();
        }

        private void SetValue(T value)
        {
            _historyOptionalData = value;
            EffectData.OptionalData = value;
        }

        public void SaveAnalyticsData(string value)
        {
            // Tracking happens only while the parent filter returns a DTO.
            if (ParentFilter.GetDTO() != null)
            {
                _effectAnalyticsTracker.TrackEffectChange(EffectData, value);
            }
        }
    }
}
