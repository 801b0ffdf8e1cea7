/*
 * A filter list item that holds a group header, translated once at construction.
 */
using Common.Localizer.Helpers;
using FenteNo.Filters.ViewModels.Base;

namespace FenteNo.Filters.ViewModels
{
    public class GroupHeaderViewModel: BaseFilterItem
    {
        public string Header { get; }

        public GroupHeaderViewModel(string header)
        {
            Header = header.Translate();
        }
    }
}
