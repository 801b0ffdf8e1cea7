using System;
using System.Globalization;

namespace Common.Infrastructure.Helpers
{
    public static class ValueConverterHelper
    {
        /// <summary>
        /// A time in seconds as a photographer writes it: "1/250" below one second, else the
        /// seconds with up to one decimal ("2", "1.3").
        /// </summary>
        public static string ConvertDoubleToFractionString(double value)
        {
            if (value > 0 && value < 1)
            {
                return "1/" + Math.Round(1 / value).ToString(CultureInfo.CurrentCulture);
            }

            return Math.Round(value, 1).ToString(CultureInfo.CurrentCulture);
        }
    }
}
