/*
 * Serves as the single event hub for template changes. Models call the Raise methods through
 * ITemplateReporter, and listeners subscribe to the matching events through ITemplateNotifier.
 * Each Raise method forwards its argument to one event and does nothing when that event has no
 * subscribers.
 */
using System;
using System.Collections.Generic;
using TalleLin.Core.Templates.Models;

namespace TalleLin.Core.Templates.Factories;

internal class TemplateNotifier : ITemplateNotifier, ITemplateReporter
{
    public event Action<INewPresetModel>? SelectionChanged;
    public event Action<INewPresetModel>? IsFavoriteChanged;
    public event Action<INewPresetModel>? TemplateDeleted;
    public event Action<INewPresetModel>? UserTemplateCreated;
    public event Action<INewTemplateCollectionModel>? TemplateCollectionDeleted;
    public event Action<IEnumerable<INewTemplateCollectionModel>>? ExternalCategoryLoaded;
    public event Action<IReadOnlyCollection<INewTemplateCollectionModel>>? XMembershipCategoryLoaded;

    /// <summary>
    /// Handlers run synchronously on the caller's thread, in subscription order, before this method
    /// returns.
    /// </summary>
    public void RaiseSelectionChanged(INewPresetModel templateModel)
    {
        SelectionChanged?.Invoke(templateModel);
    }

    public void RaiseIsFavoriteChanged(INewPresetModel templateModel)
    {
        IsFavoriteChanged?.Invoke(templateModel);
    }

    public void RaiseUserTemplateCreated(INewPresetModel templateModel)
    {
        UserTemplateCreated?.Invoke(templateModel);
    }

    public void RaiseDeleted(INewPresetModel templateModel)
    {
        TemplateDeleted?.Invoke(templateModel);
    }

    public void RaiseCollectionDeleted(INewTemplateCollectionModel collectionModel)
    {
        TemplateCollectionDeleted?.Invoke(collectionModel);
    }

    /// <summary>
    /// An array satisfies both IEnumerable and IReadOnlyCollection, so listeners receive the same
    /// array without a copy.
    /// </summary>
    public void RaiseExternalCategoryLoaded(INewTemplateCollectionModel[] presetCollections)
    {
        ExternalCategoryLoaded?.Invoke(presetCollections);
    }

    public void RaiseXMembershipCategoryLoaded(INewTemplateCollectionModel[] templateCollections)
    {
        XMembershipCategoryLoaded?.Invoke(templateCollections);
    }
}
