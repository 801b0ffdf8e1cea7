/*
 * Combo-box effect model identical to ComboBoxModel except that it sends nothing to analytics.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;


namespace FenteNo.Filters.Models.Effects
{
    public class ImageComboBoxModel : ComboBoxModel
    {
        public ImageComboBoxModel(IFilterModel filter, IEffectDTO effect,
                                    ILocalHistoriesManager localHistoriesManager,
                                    IModeManager modeManager)
            : base(filter, effect, localHistoriesManager, modeManager)
        { }

        /// <summary>
        /// Empty override, so value changes on this control are not reported to analytics.
        /// </summary>
        public override void SaveAnalyticsData(string value) { }
    }
}
