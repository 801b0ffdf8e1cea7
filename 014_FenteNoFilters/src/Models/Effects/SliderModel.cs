/*
 * Slider effect model with no behavior beyond EffectModel; its constructor passes the filter,
 * effect, history and mode managers to the base.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;

namespace FenteNo.Filters.Models.Effects
{
    public class SliderModel : EffectModel
    {
        public SliderModel(IFilterModel filter, IEffectDTO effect,
                                    ILocalHistoriesManager localHistoriesManager,
                                    IModeManager modeManager)
            : base(filter, effect, localHistoriesManager, modeManager)
        { }
    }
}
