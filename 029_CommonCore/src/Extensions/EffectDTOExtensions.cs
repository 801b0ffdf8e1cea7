using System.Collections;
using System.Linq;
using Common.Core.Interfaces.Filters;

namespace Common.Core.Extensions
{
    public static class EffectDTOExtensions
    {
        /// <summary>
        /// True when the effect's optional data differs from the given data; lists are compared
        /// item by item.
        /// </summary>
        public static bool IsNotCloseTo(this IEffectDTO effect, object optionalData)
        {
            object current = effect?.OptionalData;
            if (current is IEnumerable currentItems && optionalData is IEnumerable otherItems && current is not string)
            {
                return !currentItems.Cast<object>().SequenceEqual(otherItems.Cast<object>());
            }

            return !Equals(current, optionalData);
        }
    }
}
