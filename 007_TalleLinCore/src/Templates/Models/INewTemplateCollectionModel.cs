/*
 * Template collection: a sortable, navigable, visual parent of presets with guid, promo flag and
 * purchase link.
 */
using Common.Infrastructure.Images;
using System;
using TalleLin.Core.Templates.Navigation;

namespace TalleLin.Core.Templates.Models;

public interface INewTemplateCollectionModel : ISuggestedItem, IChildContainer<INewPresetModel>, ISortedItem, INavigationItem, IVisualItem
{
    string AnalyticsName { get; }
    string Guid { get; }
    bool IsPromoVersion { get; }
    string PurchaseLink { get; }
}
