using System;

namespace FenteNo.DAM.Gallery.Helpers;

/// <summary>
/// Interface for a formatting of date interval.
/// </summary>
public interface IDateIntervalFormatter
{
    /// <summary>
    /// Format the string by min and max dates.
    /// </summary>
    /// <param name="minImageDate">Min date.</param>
    /// <param name="maxImageDate">Max date.</param>
    /// <returns>Formatted string.</returns>
    string Format(DateTime minImageDate, DateTime maxImageDate);
}
