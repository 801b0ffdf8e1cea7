/*
 * Attribute carrying one settable FilterItemMargin value, Margin, for whatever it marks.
 */
namespace FenteNo.Filters
{
    public class FilterItemDisplayAttribute : System.Attribute
    {
        public FilterItemMargin Margin { get; set; }
    }
}
