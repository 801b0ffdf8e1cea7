using System;
using System.Collections.Generic;

namespace Common.Infrastructure.Comparers
{
    /// <summary>
    /// Compares guids written as strings by the guid they stand for, so case and braces do not
    /// matter; strings that are no guid compare ignoring case.
    /// </summary>
    public class GuidStringComparer : IEqualityComparer<string>
    {
        public bool Equals(string x, string y)
        {
            if (Guid.TryParse(x, out Guid first) && Guid.TryParse(y, out Guid second))
            {
                return first == second;
            }

            return string.Equals(x, y, StringComparison.OrdinalIgnoreCase);
        }

        public int GetHashCode(string value)
        {
            if (value == null)
            {
                return 0;
            }

            return Guid.TryParse(value, out Guid guid) ? guid.GetHashCode() : StringComparer.OrdinalIgnoreCase.GetHashCode(value);
        }
    }
}
