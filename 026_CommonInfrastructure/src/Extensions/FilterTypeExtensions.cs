using System;
using Common.Infrastructure.Enums;

namespace Common.Infrastructure.Extensions
{
    public static class FilterTypeExtensions
    {
        /// <summary>
        /// The FilterType named by an effect identifier; FilterType.Base when no member has that name.
        /// </summary>
        public static FilterType ToFilterType(this string name)
        {
            return Enum.TryParse(name, true, out FilterType filterType) && Enum.IsDefined(filterType) ? filterType : FilterType.Base;
        }
    }
}
