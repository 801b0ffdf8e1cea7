using System;
using System.Collections.Generic;

namespace Common.Infrastructure.Extensions
{
    public static class ObjectExtensions
    {
        /// <summary>
        /// Returns the value, or throws ArgumentNullException naming the parameter when it is null.
        /// </summary>
        public static T OrThrowIfNull<T>(this T value, string parameterName)
        {
            if (value == null)
            {
                throw new ArgumentNullException(parameterName);
            }

            return value;
        }

        public static T[] ToSingleItemArray<T>(this T item) => new[] { item };

        /// <summary>
        /// A sequence of just this item.
        /// </summary>
        public static IEnumerable<T> AsEnumerable<T>(this T item) => new[] { item };

        /// <summary>
        /// A new list that holds just this item.
        /// </summary>
        public static List<T> ToSingleItemList<T>(this T item)
        {
            return new List<T> { item };
        }

        public static void VerifyNotNull(this object value, string parameterName)
        {
            value.OrThrowIfNull(parameterName);
        }
    }
}
