/*
 * Toggle-button effect model with no behavior of its own; the filter, effect, history and mode
 * managers are passed straight to EffectModel.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;

namespace FenteNo.Filters.Models.Effects
{
    public class ToggleButtonModel : EffectModel
    {
        public ToggleButtonModel(IFilterModel filter, IEffectDTO effect,
                                    ILocalHistoriesManager localHistoriesManager,
                                    IModeManager modeManager)
            : base(filter, effect, localHistoriesManager, modeManager)
        { }
    }
}
