namespace Common.Infrastructure.Common.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// True when the text holds something other than white space.
        /// </summary>
        public static bool HasText(this string text) => !string.IsNullOrWhiteSpace(text);
    }
}
