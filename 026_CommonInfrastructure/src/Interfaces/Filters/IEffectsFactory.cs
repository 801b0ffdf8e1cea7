using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;

namespace Common.Infrastructure.Interfaces.Filters
{
    /// <summary>
    /// Makes the model of one effect of a filter from its description.
    /// </summary>
    public interface IEffectsFactory
    {
        IEffectModel CreateEffect(IEffectDTO effect, IFilterModel parent);
    }
}
