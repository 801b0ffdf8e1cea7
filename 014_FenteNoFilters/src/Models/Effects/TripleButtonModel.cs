/*
 * Effect model for the triple button control that adds nothing to EffectModel; its constructor
 * forwards all four dependencies to the base.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;

namespace FenteNo.Filters.Models.Effects
{
    public class TripleButtonModel : EffectModel
    {
        public TripleButtonModel(IFilterModel filter, IEffectDTO effect,
                                    ILocalHistoriesManager localHistoriesManager,
                                    IModeManager modeManager)
            : base(filter, effect, localHistoriesManager, modeManager)
        { }
    }
}
