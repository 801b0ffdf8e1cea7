using Common.Core.Interfaces.Filters;

namespace Common.Filters.Interfaces
{
    /// <summary>
    /// Makes the model of one effect of a filter from its description.
    /// </summary>
    public interface IEffectsFactory
    {
        IEffectModel CreateEffect(IEffectDTO effect, IFilterModel parent);
    }
}
