/*
 * Combo-box effect model identical to ComboBoxModel apart from analytics.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;

namespace FenteNo.Filters.Models.Effects
{
    public class TitledComboBoxModel : ComboBoxModel
    {
        public TitledComboBoxModel(IFilterModel filter, IEffectDTO effect, 
                                    ILocalHistoriesManager localHistoriesManager,
                                    IModeManager modeManager)
            : base(filter, effect, localHistoriesManager, modeManager)
        {
        }

        /// <summary>
        /// Empty override, so selections made on this control are never sent to analytics.
        /// </summary>
        public override void SaveAnalyticsData(string value) { }
    }
}
