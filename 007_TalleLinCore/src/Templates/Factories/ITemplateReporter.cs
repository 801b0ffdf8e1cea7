/*
 * Raise-side counterpart of ITemplateNotifier, with one method for each event and the same
 * payload. The two loaded calls take arrays, which satisfy both IEnumerable and
 * IReadOnlyCollection.
 */
using TalleLin.Core.Templates.Models;

namespace TalleLin.Core.Templates.Factories;

public interface ITemplateReporter
{
    void RaiseSelectionChanged(INewPresetModel templateModel);

    void RaiseIsFavoriteChanged(INewPresetModel templateModel);

    void RaiseDeleted(INewPresetModel templateModel);

    void RaiseUserTemplateCreated(INewPresetModel templateModel);

    void RaiseCollectionDeleted(INewTemplateCollectionModel collectionModel);

    void RaiseExternalCategoryLoaded(INewTemplateCollectionModel[] presetCollections);

    void RaiseXMembershipCategoryLoaded(INewTemplateCollectionModel[] templateCollections);
}
