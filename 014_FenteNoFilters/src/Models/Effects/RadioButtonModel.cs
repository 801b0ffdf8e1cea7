/*
 * Radio-button effect model that announces each value update before applying it, and sends no
 * analytics.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;
using System;

namespace FenteNo.Filters.Models.Effects
{
    public class RadioButtonModel : EffectModel
    {
        public event Action StartUpdateValue;

        public RadioButtonModel(IFilterModel filter, IEffectDTO effect,
                                        ILocalHistoriesManager localHistoriesManager,
                                        IModeManager modeManager)
            : base(filter, effect, localHistoriesManager, modeManager)
        { }

        public override void UpdateValue(double value, bool saveToHistory = true, bool clearCache = false)
        {
            // Raised before the base update runs, so handlers act while the effect still holds its
            // previous value.
            StartUpdateValue?.Invoke();
            base.UpdateValue(value, saveToHistory, clearCache);
        }

        /// <summary>
        /// Empty override: no analytics for this control.
        /// </summary>
        public override void SaveAnalyticsData(string value) { }
    }
}
