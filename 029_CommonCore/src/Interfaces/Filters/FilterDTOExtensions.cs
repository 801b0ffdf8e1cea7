using System.Linq;
using Common.ImageProcessing.Base.Edits;

namespace Common.Core.Interfaces.Filters
{
    public static class FilterDTOExtensions
    {
        /// <summary>
        /// The tool as the image engine is told of it: the filter's original name and the names
        /// of its effects, its sub-filters' included.
        /// </summary>
        public static ToolDescription GetToolDescription(this IFilterDTO filter) =>
            new(filter.NameOriginal, filter.GetFullListEffects().Select(effect => effect.EffectName).Where(name => name != null).Distinct());
    }
}
