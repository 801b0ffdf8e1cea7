using System;
using Common.Infrastructure.Enums;

namespace Common.Core.Storages
{
    public static class FilterTypeExtensions
    {
        /// <summary>
        /// The FilterType named by an effect identifier; FilterType.Base when no member has that name.
        /// A member spelled exactly so wins over one that differs only in case (Erase, not ERASE).
        /// </summary>
        public static FilterType ToFilterType(this string name)
        {
            if (Enum.TryParse(name, false, out FilterType exact) && Enum.IsDefined(exact))
            {
                return exact;
            }

            return Enum.TryParse(name, true, out FilterType filterType) && Enum.IsDefined(filterType) ? filterType : FilterType.Base;
        }
    }
}
