/*
 * Picks suggested items from categories using classification scores keyed by string. T is
 * covariant, so a finder of a derived item type can stand in for a finder of its base type.
 */
using System.Collections.Generic;
using TalleLin.Core.Templates.Models;

namespace TalleLin.Core.Templates.SuggestedItems;

public interface ISuggestedItemsFinder<out T> where T : ISuggestedItem
{
    /// <summary>
    /// Typed as collections, not T.
    /// </summary>
    IReadOnlyCollection<INewTemplateCollectionModel> DefaultItems { get; }

    IReadOnlyCollection<T> GetSuggestedItems(
        IEnumerable<INewTemplateCategoryModel> categories,
        IReadOnlyDictionary<string, float> classifications);

    T GetMarketplaceSuggestedItem(INewTemplateCategoryModel categories, IReadOnlyDictionary<string, float> classifications);
}
