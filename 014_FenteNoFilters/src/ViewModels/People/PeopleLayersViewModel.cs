/*
 * Builds and coordinates the people groups for one entry of the composer's people layers, the
 * entry chosen by peopleEditsGroupIndex. When storage reports a new person list, the old person
 * view models are dropped and one PersonLayerViewModel is created per person, paired by position
 * with a personal layer. Groups are then built for each group type in the layer map except
 * Frontface and All, plus an all-people group and an individual group. The groups are published
 * through the dispatcher, ordered by group type, with the first one selected. A panel-open flag
 * set by the switch methods gates layer selection, per-layer updates and analytics, and composer
 * cleaning clears the people and every group.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Common.ImageProcessing.Primitives;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.ImageProcessing.Composer;
using Common.Infrastructure.ImageProcessing.Layers;
using Common.Infrastructure.Logics.Special;
using Common.Web.Helpers;
using ImageProcessing;

namespace FenteNo.Filters.ViewModels.People;

[FilterItemDisplay(Margin = FilterItemMargin.NoMarginPermanent)]
public class PeopleLayersViewModel : Base.BaseFilterItem
{
    private readonly IDispatcher _dispatcher;
    /// <summary>
    /// Index into the array from GetPeopleLayers; if that array is null or too short for it,
    /// OnPersonListUpdated builds no groups.
    /// </summary>
    private readonly int _peopleEditsGroupIndex;
    private readonly string _parentPanelName;
    private readonly IImageComposerStorage _composerStorage;
    private readonly List<PersonLayerViewModel> _allPeople;

    private ObservableCollection<PeopleGroupLayerViewModel> _groupLayers;
    private PeopleGroupLayerViewModel _selectedGroupLayer;
    private Prism.Commands.DelegateCommand _groupChangedCommand;
    /// <summary>
    /// While false, group changes neither switch layers, refresh the selected group nor send
    /// analytics, and UpdateLayerState only refreshes IsChanged.
    /// </summary>
    private bool _isParentPanelOpened;
    /// <summary>
    /// Lowered around programmatic SelectedGroupLayer assignments; GroupChangedCommandExecute sends
    /// analytics only while it is true.
    /// </summary>
    private bool _isGroupInitialized;
    private IndividualGroupLayerViewModel _individualGroupLayer;


    public PeopleLayersViewModel(
        IImageComposerStorage composerStorage,
        int peopleEditsGroupIndex,
        IDispatcher dispatcher,
        string parentPanelName)
    {
        _parentPanelName = parentPanelName;
        _composerStorage = composerStorage;
        _peopleEditsGroupIndex = peopleEditsGroupIndex;
        _dispatcher = dispatcher;
        _allPeople = new List<PersonLayerViewModel>();
        GroupLayers = new ObservableCollection<PeopleGroupLayerViewModel>();

        // From construction on, a new person list rebuilds the groups and composer cleaning clears
        // them.
        _composerStorage.PersonsListUpdated += OnPersonListUpdated;
        _composerStorage.ComposerCleaning += OnComposerCleaning;
    }

    public event Action PeopleInited;

    public Prism.Commands.DelegateCommand GroupChangedCommand => _groupChangedCommand ??= new Prism.Commands.DelegateCommand(GroupChangedCommandExecute);

    public ObservableCollection<PeopleGroupLayerViewModel> GroupLayers
    {
        get => _groupLayers;
        set => SetProperty(ref _groupLayers, value);
    }

    public PeopleGroupLayerViewModel SelectedGroupLayer
    {
        get => _selectedGroupLayer;
        set => SetProperty(ref _selectedGroupLayer, value);
    }

    public bool PeopleDetected => _allPeople?.Count > 0;

    public bool IsChanged => GroupLayers?.Any(x => x.IsChanged) == true;

    public void SwitchToPeopleLayer()
    {
        _isParentPanelOpened = true;

        SelectedGroupLayer?.SelectLayer();
    }

    public void SwitchFromPeopleLayer()
    {
        _isParentPanelOpened = false;
        var composer = _composerStorage?.CurrentImageComposer;
        // Leaving the panel makes the base layer current again. If no layer is a base layer,
        // FirstOrDefault gives null and null is passed to SetCurrentLayer.
        composer?.SetCurrentLayer(composer.GetLayers().FirstOrDefault(layer => layer.IsBaseLayer));
    }

    public void UpdateLayerState(string layerId)
    {
        if (_isParentPanelOpened)
        {
            // Prefers the group whose layer id matches; with no match it falls back to the
            // individual group, but only when that group has a layer.
            var layer = GroupLayers?.FirstOrDefault(x => x.Layer?.Id == layerId)
                        ?? (_individualGroupLayer?.Layer != null ? _individualGroupLayer : null);
            layer?.UpdateLayerState(layerId);
        }

        // Every group recomputes IsChanged whether or not the panel is open.
        GroupLayers?.ForEachNullSafe(x => x.UpdateIsChanged());
    }

    public void UpdateAllLayers()
    {
        // Refreshes each person, then each group layer, then the individual group. Selection is
        // reset to the first group with _isGroupInitialized lowered during the assignment.
        _allPeople?.ForEachNullSafe(person => person.Update());
        GroupLayers?.ForEachNullSafe(group => group.UpdateLayer());
        _individualGroupLayer?.UpdateIsChanged();
        _isGroupInitialized = false;
        SelectedGroupLayer = GroupLayers?.FirstOrDefault();
        _isGroupInitialized = true;
    }

    private void OnPersonListUpdated(IReadOnlyCollection<Person> people)
    {
        // Old people are unsubscribed and removed first, so an early return below leaves
        // PeopleDetected false.
        ClearPeople();

        var peopleLayers = _composerStorage.CurrentImageComposer?.GetPeopleLayers();
        if (peopleLayers == null || peopleLayers.Length <= _peopleEditsGroupIndex)
        {
            return;
        }

        var groupLayers = new List<PeopleGroupLayerViewModel>();
        var peopleGroup = peopleLayers[_peopleEditsGroupIndex];
        // Persons and personal layers are paired by position, so there must be at least as many
        // personal layers as persons.
        SetPeople(people.ToList(), peopleGroup.PersonalLayers.ToList());

        var peopleLayersGroup = peopleGroup.PeopleGroupLayers;
        if (peopleLayersGroup != null)
        {
            //UWPm-33875 - Remove Frontface layer from all subtypes Animals|Baby|Child|Object|PetFilter
            foreach (var type in peopleLayersGroup.Keys.Where(key => key != PersonGroupType.Frontface))
            {
                // All is skipped here because it gets its own group below, built over a copy of
                // the per-type groups. The map must contain an All key, since it is read with the
                // indexer.
                if (type == PersonGroupType.All)
                {
                    continue;
                }

                var personGroup = new PeopleGroupLayerViewModel(_composerStorage,
                    _parentPanelName,
                    type,
                    peopleLayersGroup[type],
                    _allPeople.Where(x => x.GroupType == type));
                groupLayers.Add(personGroup);
            }

            var allGroup = new AllPeopleGroupLayerViewModel(_composerStorage,
                _parentPanelName,
                peopleLayersGroup[PersonGroupType.All],
                groupLayers.ToList(),
                _allPeople);
            _individualGroupLayer = new IndividualGroupLayerViewModel(_composerStorage,
                _parentPanelName,
                _allPeople);

            groupLayers.Insert(0, allGroup);
            // These inserts place the all group and the individual group first, but the OrderBy on
            // GroupType below decides the final order.
            groupLayers.Insert(1, _individualGroupLayer);
        }

        // The collection swap and selection run through the dispatcher; PeopleInited is raised
        // only after the Invoke call returns.
        _dispatcher.Invoke(() =>
        {
            _isGroupInitialized = false;
            GroupLayers =
                new ObservableCollection<PeopleGroupLayerViewModel>(groupLayers.OrderBy(group => group.GroupType));
            SelectedGroupLayer = GroupLayers.FirstOrDefault();
            _isGroupInitialized = true;

            UpdatePeopleByGroup();
        });

        PeopleInited?.Invoke();
    }

    private void OnComposerCleaning(IImageComposer composer)
    {
        ClearPeople();

        // Groups are cleared through the dispatcher, while the people list is emptied directly on
        // the calling thread.
        _dispatcher.Invoke(() => { GroupLayers?.ForEachNullSafe(groupLayer => { groupLayer.Clear(); }); });
    }

    private void ClearPeople()
    {
        _allPeople?.ForEachNullSafe(person => person.NavigateToPerson -= OnNavigateToPerson);
        _allPeople?.Clear();
    }

    private void UpdatePeopleByGroup()
    {
        if (SelectedGroupLayer != null && _isParentPanelOpened)
        {
            SwitchToPeopleLayer();
            SelectedGroupLayer.UpdateSelection();
        }
    }

    private void GroupChangedCommandExecute()
    {
        UpdatePeopleByGroup();

        if (_isParentPanelOpened && SelectedGroupLayer != null && _isGroupInitialized)
        {
            Analytics.Send(AnalyticsEventsEnum.FacesGroup, SelectedGroupLayer?.GetAnalyticsInfo());
        }
    }

    private void OnNavigateToPerson(PersonLayerViewModel model)
    {
        // Jumps to the individual group with the chosen person preselected; this needs the
        // individual group created in OnPersonListUpdated.
        _individualGroupLayer.SelectedPersonLayer = model;
        SelectedGroupLayer = _individualGroupLayer;
    }

    private void SetPeople(IList<Person> persons, IList<ILayerModel> personalLayers)
    {
        for (var index = 0; index < persons.Count; index++)
        {
            var person = persons[index];
            // A preview that is not a CreatedImageInfo gives a null bitmap instead of failing.
            var thumbnail = person.Preview as CreatedImageInfo;
            var personViewModel =
                new PersonLayerViewModel(
                    _composerStorage,
                    _parentPanelName,
                    thumbnail?.Bitmap,
                    person.GroupType,
                    personalLayers[index],
                    index);
            // Each subscription made here is removed in ClearPeople.
            personViewModel.NavigateToPerson += OnNavigateToPerson;
            _allPeople.Add(personViewModel);
        }
    }
}
