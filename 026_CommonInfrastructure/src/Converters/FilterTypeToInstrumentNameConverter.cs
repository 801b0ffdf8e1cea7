using System.Text.RegularExpressions;
using Common.Infrastructure.Enums;

namespace Common.Infrastructure.Converters
{
    public static class FilterTypeToInstrumentNameConverter
    {
        /// <summary>
        /// The instrument's name before translation: its filter type's words, e.g. CloneStamp
        /// gives "Clone Stamp".
        /// </summary>
        public static string GetInstrumentNameOriginal(FilterType filterType)
        {
            return Regex.Replace(filterType.ToString(), "(?<=[a-z0-9])(?=[A-Z])|(?<=[A-Z])(?=[A-Z][a-z])", " ");
        }
    }
}
