/*
 * Groups individual person layers under one group view model. The first person's layer becomes the
 * base layer, and the first person starts as the selection. Each person's Updated event recomputes
 * IsChanged, which is true when any person reports a change. Selecting a person makes that
 * person's layer current in the composer. Reset binds all the persons' layers together. Clear
 * unsubscribes, empties the list and drops the selection before the base cleanup.
 */
using Common.ImageProcessing.Primitives;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.ImageProcessing.Layers;
using Prism.Commands;
using System.Linq;
using System.Collections.Generic;
using Common.Infrastructure.Extensions;
using System.Collections.ObjectModel;

namespace FenteNo.Filters.ViewModels.People;

public class IndividualGroupLayerViewModel : PeopleGroupLayerViewModel
{
    private readonly IImageComposerStorage _composerStorage;
    private readonly string _parentPanelName;

    private ObservableCollection<PersonLayerViewModel> _personLayers;

    public override bool IsIndividualGroup => true;

	public override bool IsEnabled => HasPeople;

	public ObservableCollection<PersonLayerViewModel> PersonLayers 
    { 
        get => _personLayers; 
        set => SetProperty(ref _personLayers, value); 
    }

    public IndividualGroupLayerViewModel(IImageComposerStorage composerStorage, string parentPanelName, IEnumerable<PersonLayerViewModel> people) 
        : base(composerStorage, parentPanelName, PersonGroupType.NonComboResultPerson, people.FirstOrDefault()?.Layer, people)
    {
        _composerStorage = composerStorage;
        _parentPanelName = parentPanelName;

        PersonLayers = people.ToObservableCollection();
        // An initial selection gives SelectLayer a layer to make current.
        SelectedPersonLayer = PersonLayers.FirstOrDefault();
        PersonLayers.ForEachNullSafe(person => person.Updated += OnPersonUpdated);

        UpdateIsChanged();
    }

    public override void UpdateIsChanged()
    {
        // Each person refreshes its own state first, so the Any check below reads current values.
        PersonLayers.ForEachNullSafe(person => person.UpdateIsChanged());
        IsChanged = PersonLayers.OrEmptyIfNull().Any(person => person.IsChanged);
    }

    public override void UpdateLayerState(string layerId)
    {
        base.UpdateLayerState(layerId);
        // Only the person whose layer id matches is refreshed; an unknown id leaves every person
        // untouched.
        PersonLayers.FirstOrDefault(x => x.Layer.Id == layerId)?.UpdateState();
    }

    public override void SelectLayer()
    {
        _composerStorage?.CurrentImageComposer?.SetCurrentLayer(SelectedPersonLayer?.Layer);
    }

    /// <summary>
    /// The empty override means the base filtering never runs for this group.
    /// </summary>
    public override void FilterPeople()
    {
        // skip.
    }

    public override void Clear()
    {
        PersonLayers.ForEachNullSafe(person => person.Updated -= OnPersonUpdated);
        PersonLayers?.Clear();
        SelectedPersonLayer = null;

        base.Clear();
    }

    protected override void PersonChangedCommandExecute()
    {
        // Reselecting the person whose layer is already current makes no composer call.
        if (_composerStorage.CurrentImageComposer?.CurrentLayer?.Id != SelectedPersonLayer?.Layer?.Id)
        {
            SelectLayer();
        }
    }

    protected override void ResetCommandExecute()
    {
        if (PersonLayers.HasItems())
        {
            // Every person's layer id goes to BindLayers in one call; with no persons the composer
            // is not called.
            _composerStorage.CurrentImageComposer?.BindLayers(PersonLayers.Select(person => person.Layer.Id));
        }

        // Unlike UpdateIsChanged, this reads the persons' flags without asking them to refresh
        // first.
        IsChanged = PersonLayers.OrEmptyIfNull().Any(person => person.IsChanged);
    }

    private void OnPersonUpdated()
    {
        UpdateIsChanged();
    }
}
