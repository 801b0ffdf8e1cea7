/*
 * A tab group subtype with no members of its own; it behaves exactly like TabGroupViewModel.
 */
using System.Collections.Generic;

namespace FenteNo.Filters.ViewModels
{
    public class PopupTabGroupViewModel: TabGroupViewModel
    {
        public PopupTabGroupViewModel(List<TabViewModel> tabs) : base(tabs) {}
    }
}
