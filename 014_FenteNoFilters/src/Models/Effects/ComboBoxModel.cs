/*
 * Combo-box effect model that adds nothing to EffectModel; ImageComboBoxModel and
 * TitledComboBoxModel build on it.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;

namespace FenteNo.Filters.Models.Effects
{
    public class ComboBoxModel : EffectModel
    {
        public ComboBoxModel(IFilterModel filter, IEffectDTO effect, ILocalHistoriesManager localHistoriesManager, IModeManager modeManager)
            : base(filter, effect, localHistoriesManager, modeManager)
        { }
    }
}
