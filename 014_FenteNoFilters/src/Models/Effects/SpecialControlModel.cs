/*
 * Effect model whose UpdateValue only stores the value.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;

namespace FenteNo.Filters.Models.Effects
{

    public class SpecialControlModel : EffectModel
    {
        public SpecialControlModel(IFilterModel filter, IEffectDTO effect,
                                    ILocalHistoriesManager localHistoriesManager,
                                    IModeManager modeManager)
            : base(filter, effect, localHistoriesManager, modeManager)
        { }

        public override void UpdateValue(double value, bool saveToHistory = true, bool clearCache = false)
        {
            // Only the Value property is assigned; the saveToHistory and clearCache arguments have
            // no effect in this override.
            Value = value;
        }

    }
}
