using System.Globalization;

namespace Common.Infrastructure.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// The text with its first letter in upper case, by the current culture.
        /// </summary>
        public static string ToFirstLetterUppercaseString(this string text)
        {
            return string.IsNullOrEmpty(text)
                ? text
                : char.ToUpper(text[0], CultureInfo.CurrentCulture) + text.Substring(1);
        }

        /// <summary>
        /// The pack address of a file that the named assembly holds as a resource, in the folder
        /// given (e.g. "Resources").
        /// </summary>
        public static string GetResourcePath(this string assemblyName, string folder, string fileName)
        {
            return $"pack://application:,,,/{assemblyName};component/{folder}/{fileName}";
        }
    }
}
