/*
 * Check-box effect model with no behavior of its own; the constructor only hands the filter,
 * effect, history and mode managers to EffectModel.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;

namespace FenteNo.Filters.Models.Effects
{
    public class CheckBoxModel : EffectModel
    {
        public CheckBoxModel(IFilterModel filter, IEffectDTO effect, ILocalHistoriesManager localHistoriesManager, IModeManager modeManager)
            : base(filter, effect, localHistoriesManager, modeManager)
        { }
    }
}
