/*
 * Keeps an "all people" group layer in step with every other people group passed in. The
 * constructor subscribes to each group's Updated event. On any update it clears its layer's edits
 * cache and recomputes IsChanged, and it refilters only while its layer is the composer's current
 * layer. Filtering refilters each group first and then gathers the unbound groups that have people
 * as exceptions before the base filter runs. Clear must be called to drop the subscriptions.
 */
using Common.ImageProcessing.Primitives;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.ImageProcessing.Layers;
using System.Linq;
using System.Collections.Generic;
using Common.Infrastructure.Extensions;

namespace FenteNo.Filters.ViewModels.People;

public class AllPeopleGroupLayerViewModel : PeopleGroupLayerViewModel
{
    private readonly IEnumerable<PeopleGroupLayerViewModel> _allPeopleGroups;
    private readonly IImageComposerStorage _composerStorage;

	/// <summary>
	/// True even with no People of its own, as long as there are group or individual exceptions.
	/// </summary>
	public override bool HasPeople => People.HasItems()
		|| GroupExceptions.HasItems()
		|| IndividualExceptions.HasItems();

	public AllPeopleGroupLayerViewModel(IImageComposerStorage composerStorage, string parentPanelName, ILayerModel layerModel, IEnumerable<PeopleGroupLayerViewModel> allLayers, IEnumerable<PersonLayerViewModel> people) 
        : base(composerStorage, parentPanelName, PersonGroupType.All, layerModel, people)
    {
        _composerStorage = composerStorage;
        _allPeopleGroups = allLayers;
        _allPeopleGroups.ForEachNullSafe(group => group.Updated += OnPeopleGroupUpdated);

        UpdateIsChanged();
    }

    public override void UpdateIsChanged()
    {
        // Changed means at least one edit on the layer is not reset; a null Layer yields false
        // through the null-coalescing fallback.
        IsChanged = Layer?.GetEdits().OrEmptyIfNull().Any(edit => !edit.IsReseted)
            ?? false;
    }

    public override void FilterPeople()
    {
        _allPeopleGroups.ForEachNullSafe(group => group.FilterPeople());

        // The groups are refiltered first because the selection reads their People. A group with
        // no layer yields null for IsBinded, which is not false, so it is left out.
        var exceptions = _allPeopleGroups
            .Where(group => group.Layer?.IsBinded == false && group.People.HasItems())
            .OrderBy(group => group.GroupType);

        // Null rather than an empty collection when no group qualifies.
        GroupExceptions = exceptions.HasItems() ? exceptions.ToObservableCollection() : null;

        base.FilterPeople();
    }

    public override void Clear()
    {
        // Detaches the handlers added in the constructor; without this the groups keep calling
        // back into a cleared view model.
        _allPeopleGroups.ForEachNullSafe(group => group.Updated -= OnPeopleGroupUpdated);
        base.Clear();
    }

    protected override void ResetCommandExecute()
    {
        _composerStorage.CurrentImageComposer?.SetLayerParametersToDefault(Layer.Id);
    }

    private void OnPeopleGroupUpdated()
    {
        Layer?.ClearEditsCache();
        UpdateIsChanged();

        // Refiltering is limited to when this layer is the one currently shown by the composer.
        if (_composerStorage.CurrentImageComposer?.CurrentLayer?.Id == Layer.Id)
        {
            FilterPeople();
        }
    }
}
