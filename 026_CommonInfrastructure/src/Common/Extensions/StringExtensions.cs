using System;

namespace Common.Infrastructure.Common.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// True when the text holds something other than white space.
        /// </summary>
        public static bool HasText(this string text) => !string.IsNullOrWhiteSpace(text);

        public static bool EqualsIgnoreCase(this string text, string other) => string.Equals(text, other, StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// True when the text is a GUID (in any of its usual formats).
        /// </summary>
        public static bool IsGuid(this string text) => Guid.TryParse(text, out _);

        /// <summary>
        /// The text itself, or null when it is null or empty.
        /// </summary>
        public static string OrNullIfEmpty(this string text) => string.IsNullOrEmpty(text) ? null : text;
    }
}
