using System.Collections.Generic;
using System.Linq;

namespace Common.Infrastructure.Extensions
{
    public static class EnumerableExtensions
    {
        /// <summary>
        /// The items that are not null; none when the sequence itself is null.
        /// </summary>
        public static IEnumerable<T> WhereNotNull<T>(this IEnumerable<T> source) where T : class
        {
            return source?.Where(item => item != null) ?? Enumerable.Empty<T>();
        }
    }
}
