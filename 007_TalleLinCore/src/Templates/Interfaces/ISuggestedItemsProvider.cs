/*
 * Supplies suggested collections and default items. TryGetSuggestedItems returns only a bool; the
 * items are read through SuggestedItems or the SuggestedItemsChanged event.
 */
using System;
using System.Collections.Generic;
using TalleLin.Core.Templates.Models;
using TalleLin.Core.Templates.SuggestedItems;

namespace TalleLin.Core.Templates.Interfaces;

public interface ISuggestedItemsProvider<T> where T : ISuggestedItem
{
    IReadOnlyCollection<INewTemplateCollectionModel> SuggestedItems { get; }

    event Action<IReadOnlyCollection<T>> SuggestedItemsChanged;

    IReadOnlyCollection<INewTemplateCollectionModel> GetDefaultItems();

    bool TryGetSuggestedItems();
}
