/*
 * Public events about presets: creation, selection, favorite state, deletion of a preset or
 * collection, and loading of external and XMembership collections. Each event carries the affected
 * model or models, and ITemplateReporter has one matching raise call per event.
 */
using System;
using System.Collections.Generic;
using TalleLin.Core.Templates.Models;

namespace TalleLin.Core.Templates.Factories;

public interface ITemplateNotifier
{
    event Action<INewPresetModel> UserTemplateCreated;

    event Action<INewPresetModel> SelectionChanged;

    event Action<INewPresetModel> IsFavoriteChanged;

    event Action<INewPresetModel> TemplateDeleted;

    event Action<INewTemplateCollectionModel> TemplateCollectionDeleted;

    event Action<IEnumerable<INewTemplateCollectionModel>> ExternalCategoryLoaded;

    event Action<IReadOnlyCollection<INewTemplateCollectionModel>> XMembershipCategoryLoaded;
}
