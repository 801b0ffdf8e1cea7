using System;
using System.Collections.Generic;
using System.Linq;

namespace Common.Infrastructure.Common
{
    /// <summary>
    /// Typed access to the values of an enum, in declaration order.
    /// </summary>
    public static class EnumHelper<TEnum> where TEnum : struct, Enum
    {
        public static IEnumerable<TEnum> GetValues()
        {
            return Enum.GetValues(typeof(TEnum)).Cast<TEnum>();
        }
    }
}
