/*
 * Filter item with no members of its own, shown with a permanent no-margin layout.
 */
using FenteNo.Filters.ViewModels.Base;

namespace FenteNo.Filters.ViewModels
{
    [FilterItemDisplay(Margin = FilterItemMargin.NoMarginPermanent)]
    public class ComingSoonViewModel : BaseFilterItem
    {
    }   
}
