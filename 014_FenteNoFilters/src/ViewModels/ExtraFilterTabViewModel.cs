/*
 * Holds a tab's filter items in an observable collection and a header that is translated once, at
 * construction.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Common.Infrastructure.Extensions;
using Common.Localizer.Helpers;
using Common.MVVM;
using FenteNo.Filters.Interfaces;

namespace FenteNo.Filters.ViewModels;

public class ExtraFilterTabViewModel : ObservableItem
{
    public ObservableCollection<IFilterItem> Items { get; }
    
    public string Header { get; }

    public ExtraFilterTabViewModel(IEnumerable<IFilterItem> items, string tabHeader)
    {
        Items = items.ToObservableCollection();
        // Header is get-only and translated here only, so it keeps the text produced at
        // construction time.
        Header = tabHeader.Translate();
    }
}
