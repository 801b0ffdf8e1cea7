/*
 * Builds a short month-and-year label for the span of image dates, collapsing to one month when
 * both ends share month and year.
 */
using System;

namespace FenteNo.DAM.Gallery.Helpers
{
    public class DateIntervalFormatter : IDateIntervalFormatter
    { 
        public string Format(DateTime minImageDate, DateTime maxImageDate)
        {
            // Month and year must both match, so March of two different years still gives "MMM
            // yyyy - MMM yyyy". The base code prints minImageDate first without swapping, and
            // month names follow the current culture.
            if (IsSameMonthAndYear(minImageDate, maxImageDate))
            {
                return FormatDefault(minImageDate);
            }
            
            return FormatFull(minImageDate, maxImageDate);
        }

        protected virtual string FormatDefault(DateTime date)
        {
            return date.ToString("MMM yyyy");
        }
        
        protected virtual string FormatFull(DateTime minDate, DateTime maxDate)
        {
            return minDate.ToString("MMM yyyy") + " - " + maxDate.ToString("MMM yyyy");
        }
        
        protected virtual bool IsSameMonthAndYear(DateTime minImageDate, DateTime maxImageDate)
        {
            var monthsEqual = minImageDate.Month == maxImageDate.Month;
            var yearsEqual = minImageDate.Year == maxImageDate.Year;
            return monthsEqual && yearsEqual;
        }
    }
}
