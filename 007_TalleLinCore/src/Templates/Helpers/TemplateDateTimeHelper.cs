/*
 * Parses template dates written day first with dots between the parts, and returns
 * DateTime.MinValue for blank or unparsable text.
 */
using System;
using System.Globalization;
using Common.Infrastructure.Logics.Loggers;

namespace TalleLin.Core.Templates.Helpers;

public static class TemplateDateTimeHelper
{
    private static readonly string[] _formats = { "dd.MM.yyyy", "d.M.yyyy" };

    /// <returns>DateTime.MinValue if the string is empty or cannot be parsed</returns>
    public static DateTime ToDateTime(string dateTimeString)
    {
        if (string.IsNullOrWhiteSpace(dateTimeString))
            return DateTime.MinValue;

        try
        {
            // Both formats are tried with the invariant culture, so two-digit and single-digit
            // days and months are accepted, while any other separator fails and falls through to
            // MinValue.
            return DateTime.ParseExact(dateTimeString, _formats, CultureInfo.InvariantCulture, DateTimeStyles.None);
        }
        catch (FormatException e)
        {
            Log.Warning(e);
        }

        return DateTime.MinValue;
    }
}
