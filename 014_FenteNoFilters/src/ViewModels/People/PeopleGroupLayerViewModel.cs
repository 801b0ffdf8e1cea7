/*
 * Represents one group of detected people bound to one layer, and splits the group's person view
 * models into those shown normally and the exceptions. At construction it copies the given people
 * into People, subscribes to each person's Updated event and derives IsChanged from the layer's
 * bound state. FilterPeople rebuilds both lists from the original set: people whose own layer is
 * unbound become individual exceptions, and people belonging to any exception group are also taken
 * out of People. UpdateLayer refreshes the layer and raises Updated. Clear detaches the person
 * handlers and resets the state, and virtual members let subclasses change the group behaviour.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Common.ImageProcessing.Primitives;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.ImageProcessing.Layers;
using Common.Localizer.Helpers;
using Common.MVVM;
using Prism.Commands;

namespace FenteNo.Filters.ViewModels.People;

public class PeopleGroupLayerViewModel : ObservableItem
{
    /// <summary>
    /// Original set of people given at construction. FilterPeople always rebuilds People and
    /// IndividualExceptions from this set, so earlier filtering never removes anyone permanently.
    /// </summary>
    private readonly IEnumerable<PersonLayerViewModel> _persons;
    private readonly IImageComposerStorage _composerStorage;

    private PersonGroupType _groupType;
    private string _name;
    private ILayerModel _layer;
    private bool _isChanged;
    private bool _isResetButtonHovered;
    private ObservableCollection<PersonLayerViewModel> _people;
    private PersonLayerViewModel _selectedPersonLayer;
    private DelegateCommand _personChangedCommand;
    private DelegateCommand _resetCommand;
    private DelegateCommand _resetMouseEnterCommand;
    private DelegateCommand _resetMouseLeaveCommand;
    private ObservableCollection<PersonLayerViewModel> _individualExceptions;
    private ObservableCollection<PeopleGroupLayerViewModel> _groupExceptions;

    protected const string AnalyticsName = "Persons";

    public DelegateCommand PersonChangedCommand => _personChangedCommand ??= new DelegateCommand(PersonChangedCommandExecute);

    public DelegateCommand ResetCommand => _resetCommand ??= new DelegateCommand(ResetCommandExecute);

    public DelegateCommand ResetMouseEnterCommand => _resetMouseEnterCommand ??= new DelegateCommand(ResetMouseEnterCommandExecute);

    public DelegateCommand ResetMouseLeaveCommand => _resetMouseLeaveCommand ??= new DelegateCommand(ResetMouseLeaveCommandExecute);

    public PeopleGroupLayerViewModel(
        IImageComposerStorage composerStorage,
        string parentPanelName,
        PersonGroupType type,
        ILayerModel layer,
        IEnumerable<PersonLayerViewModel> people)
    {
        _persons = people;
        _composerStorage = composerStorage;
        GroupType = type;
        Name = type.GetDescription().Translate();
        Layer = layer;
        SelectedPersonLayer = null;
        // People is a separate collection built from the sequence, or null when no sequence is
        // given; FilterPeople later replaces it while _persons stays as it was.
        People = people?.ToObservableCollection();
        IndividualExceptions = null;
        GroupExceptions = null;

        // Each person's Updated event runs OnPersonUpdated; Clear removes these same handlers.
        _persons.ForEachNullSafe(person => person.Updated += OnPersonUpdated);

        UpdateIsChanged();
    }

    public virtual bool IsIndividualGroup => false;

    public virtual bool IsEnabled => true;

    public event Action Updated;

    public PersonGroupType GroupType
    {
        get => _groupType;
        set => SetProperty(ref _groupType, value);
    }

    public ILayerModel Layer
    {
        get => _layer;
        set => SetProperty(ref _layer, value);
    }

    public string Name
    {
        get => _name;
        set => SetProperty(ref _name, value);
    }

    public bool IsChanged
    {
        get => _isChanged;
        set => SetProperty(ref _isChanged, value);
    }

    public PersonLayerViewModel SelectedPersonLayer
    {
        get => _selectedPersonLayer;
        set => SetProperty(ref _selectedPersonLayer, value);
    }

    /// <summary>
    /// People is read with Any directly, so it must be non-null here, while IndividualExceptions
    /// may be null.
    /// </summary>
    public virtual bool HasPeople => People.Any() || IndividualExceptions.HasItems();

    public ObservableCollection<PersonLayerViewModel> People
    {
        get => _people;
        set => SetProperty(ref _people, value);
    }

    public ObservableCollection<PersonLayerViewModel> IndividualExceptions
    {
        get => _individualExceptions;
        set => SetProperty(ref _individualExceptions, value);
    }

    public ObservableCollection<PeopleGroupLayerViewModel> GroupExceptions
    {
        get => _groupExceptions;
        set => SetProperty(ref _groupExceptions, value);
    }

    public bool IsResetButtonHovered
    {
        get => _isResetButtonHovered;
        set => SetProperty(ref _isResetButtonHovered, value);
    }

    public virtual void UpdateIsChanged()
    {
        // A null layer makes the left side null, which is not equal to false, so IsChanged is true
        // only when a layer exists and reports IsBinded false.
        IsChanged = Layer?.IsBinded == false;
    }

    public virtual void UpdateSelection()
    {
        FilterPeople();

        RaisePropertyChanged(nameof(HasPeople));
        RaisePropertyChanged(nameof(IsEnabled));
    }

    public virtual void FilterPeople()
    {
        // Example: persons A (bound) and B (unbound) with no group exceptions give
        // IndividualExceptions [B] and People [A].
        var selectedPersons = _persons.Where(x => !x.Layer.IsBinded);
        // An empty result is stored as null rather than an empty collection.
        IndividualExceptions = selectedPersons.HasItems() ? selectedPersons.ToObservableCollection() : null;

        if (GroupExceptions.HasItems())
        {
            var exceptionGroups = GroupExceptions.Select(x => x.GroupType);
            // Members of exception groups leave People but are not added to IndividualExceptions.
            var groupExceptions = _persons.Where(x => exceptionGroups.Contains(x.GroupType));

            selectedPersons = selectedPersons.Concat(groupExceptions);
        }

        // Except yields each remaining person once, so a person who is both unbound and in an
        // exception group is removed only once.
        People = _persons.Except(selectedPersons).ToObservableCollection();
    }

    public virtual void SelectLayer()
    {
        // Each step is null-conditional, so without storage or a current composer nothing happens.
        _composerStorage?.CurrentImageComposer?.SetCurrentLayer(Layer);
    }

    public virtual void UpdateLayerState(string layerId)
    {
        // IsChanged is refreshed before Updated is raised, so listeners read the new value.
        UpdateIsChanged();
        Updated?.Invoke();
    }

    public void UpdateLayer()
    {
        // The cache is cleared and the bound flag re-read before UpdateLayerState, so IsChanged
        // reflects the fresh IsBinded value.
        Layer?.ClearEditsCache();
        Layer?.UpdateIsBinded();
        UpdateLayerState(Layer?.Id);
    }

    public virtual void Clear()
    {
        // People.Clear empties only the copied collection; _persons keeps the original people.
        _persons?.ForEachNullSafe(person => person.Updated -= OnPersonUpdated);
        Layer = null;
        People?.Clear();
        IsChanged = false;
        IndividualExceptions = null;
        GroupExceptions = null;
    }

    public string GetAnalyticsInfo()
    {
        return GroupType.GetDescription();
    }

    protected virtual void PersonChangedCommandExecute()
    {
    }

    protected virtual void ResetCommandExecute()
    {
        // Rebinds this group's layer through the current composer. Layer must be non-null because
        // its Id is read without a check, while a missing composer skips the call.
        _composerStorage.CurrentImageComposer?.BindLayer(Layer.Id);
    }

    private void OnPersonUpdated()
    {
        // Refilters only when this group's layer is the composer's current layer. If both ids are
        // null, they compare equal and filtering also runs.
        if (_composerStorage.CurrentImageComposer?.CurrentLayer?.Id == Layer?.Id)
        {
            FilterPeople();
        }
    }

    private void ResetMouseEnterCommandExecute()
    {
        IsResetButtonHovered = true;
    }

    private void ResetMouseLeaveCommandExecute()
    {
        IsResetButtonHovered = false;
    }
}
