/*
 * Wraps one detected person: a preview bitmap, a group type, the layer holding that person's
 * edits, and the person's position in the list it came from. IsChanged is true when the layer
 * reports it is no longer bound, and Update re-reads that state from the layer. The reset command
 * binds the layer again through the current composer and raises Updated. The select command raises
 * NavigateToPerson with this instance so the owner can move the selection to it.
 */
using System;
using Common.ImageProcessing.Primitives;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.ImageProcessing.Layers;
using Common.MVVM;
using Prism.Commands;

namespace FenteNo.Filters.ViewModels.People;

[FilterItemDisplay(Margin = FilterItemMargin.NoMarginPermanent)]
public class PersonLayerViewModel : ObservableItem
{
    private readonly IImageComposerStorage _composerStorage;
    private readonly string _parentPanelName;
    /// <summary>
    /// Position this person had in its source list; PeopleLayersViewModel used the same index to
    /// pick the personal layer.
    /// </summary>
    private readonly int _index;

    private System.Windows.Media.Imaging.BitmapSource _preview;
    private PersonGroupType _groupType;
    private ILayerModel _layer;
    private bool _isChanged;
    private DelegateCommand _resetCommand;
    private DelegateCommand _selectCommand;

    public event Action Updated;

    public DelegateCommand ResetCommand => _resetCommand ??= new DelegateCommand(ResetCommandExecute);

    public DelegateCommand SelectCommand => _selectCommand ??= new DelegateCommand(SelectCommandExecute);

    public event Action<PersonLayerViewModel> NavigateToPerson;

    public System.Windows.Media.Imaging.BitmapSource Preview
    {
        get => _preview;
        set => SetProperty(ref _preview, value);
    }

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

    public bool IsChanged
    {
        get => _isChanged;
        set => SetProperty(ref _isChanged, value);
    }

    public PersonLayerViewModel(
        IImageComposerStorage composerStorage,
        string parentPanelName,
        System.Windows.Media.Imaging.BitmapSource preview,
        PersonGroupType groupType,
        ILayerModel layer,
        int index)
    {
        _composerStorage = composerStorage;
        _parentPanelName = parentPanelName;
        _index = index;

        Preview = preview;
        GroupType = groupType;
        Layer = layer;

        UpdateIsChanged();
    }

    public void UpdateIsChanged()
    {
        // As in the group view model, a missing layer leaves IsChanged false.
        IsChanged = Layer?.IsBinded == false;
    }

    public void UpdateState()
    {
        Updated?.Invoke();
    }

    public void Update()
    {
        // The layer refreshes its bound flag first, so IsChanged uses the fresh value. Update
        // raises no Updated event.
        Layer?.UpdateIsBinded();
        UpdateIsChanged();
    }

    private void ResetCommandExecute()
    {
        // Layer must be non-null because its Id is read directly. Without a current composer
        // nothing is bound, but Updated is still raised, which lets subscribed groups refilter.
        _composerStorage.CurrentImageComposer?.BindLayer(Layer.Id);
        UpdateState();
    }

    private void SelectCommandExecute()
    {
        // PeopleLayersViewModel responds by selecting the individual group with this person
        // preselected.
        NavigateToPerson?.Invoke(this);
    }
}
