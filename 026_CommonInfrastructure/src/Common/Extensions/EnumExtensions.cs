using System;
using System.ComponentModel;
using System.Reflection;

namespace Common.Infrastructure.Common.Extensions
{
    public static class EnumExtensions
    {
        /// <summary>
        /// The text of the value's Description attribute, or the value's name when it has none.
        /// </summary>
        public static string GetDescription(this Enum value)
        {
            FieldInfo field = value.GetType().GetField(value.ToString());
            DescriptionAttribute attribute = field?.GetCustomAttribute<DescriptionAttribute>();
            return attribute?.Description ?? value.ToString();
        }

        /// <summary>
        /// The member whose description (or name) is the text, ignoring case; the default member
        /// when none is.
        /// </summary>
        public static T ParseByDescription<T>(this string text)
            where T : Enum
        {
            foreach (T value in Enum.GetValues(typeof(T)))
            {
                if (string.Equals(value.GetDescription(), text, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(value.ToString(), text, StringComparison.OrdinalIgnoreCase))
                {
                    return value;
                }
            }

            return default;
        }
    }
}
