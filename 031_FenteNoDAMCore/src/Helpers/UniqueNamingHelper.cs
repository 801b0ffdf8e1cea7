using System;
using System.Collections.Generic;
using System.Linq;

namespace FenteNo.DAM.Core.Helpers
{
    public static class UniqueNamingHelper
    {
        /// <summary>
        /// The name itself when no existing name equals it (ignoring case), else the name with the
        /// first free number after it: "Warm" gives "Warm 2", then "Warm 3".
        /// </summary>
        public static string GetUniqueName(string name, IEnumerable<string> existingNames)
        {
            var names = new HashSet<string>(existingNames ?? Enumerable.Empty<string>(), StringComparer.OrdinalIgnoreCase);
            if (!names.Contains(name))
            {
                return name;
            }

            int number = 2;
            while (names.Contains($"{name} {number}"))
            {
                number++;
            }

            return $"{name} {number}";
        }
    }
}
