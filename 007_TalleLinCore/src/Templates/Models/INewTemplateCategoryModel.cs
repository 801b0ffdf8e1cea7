/*
 * Preset category: a sortable, navigable, tagged parent of template collections with description,
 * identifier and analytics name.
 */
using Common.Infrastructure.Images;
using TalleLin.Core.Templates.Navigation;

namespace TalleLin.Core.Templates.Models;

public interface INewTemplateCategoryModel : ISuggestedItem, IChildContainer<INewTemplateCollectionModel>, ISortedItem, INavigationItem
{
    string Description { get; }
    string Identifier { get; }
    string AnalyticsName { get; }
}
