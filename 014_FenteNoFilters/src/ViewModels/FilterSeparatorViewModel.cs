/*
 * A filter item with no state or behaviour beyond what BaseFilterItem provides.
 */
using FenteNo.Filters.ViewModels.Base;

namespace FenteNo.Filters.ViewModels
{
    public class FilterSeparatorViewModel : BaseFilterItem
    {
    }
}
