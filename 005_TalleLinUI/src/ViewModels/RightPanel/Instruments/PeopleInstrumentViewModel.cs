/*
 * Presents the people instrument, whose content is a PeopleLayersViewModel followed by a spacer.
 * Model notifications about one or all people layers are forwarded to that view model, and its
 * PeopleInited event is raised again to this class's subscribers. Entering the filter panel
 * switches to the people layer, and leaving it switches back. Finishing an expand removes this
 * filter type and group index from the collapsed filters in common settings, and finishing a
 * collapse adds them.
 */
using System.Collections.ObjectModel;
using System.Windows.Controls;
using Common.Core.Interfaces.Instruments;
using Common.Filters.Interfaces;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Enums;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.ImageProcessing.Composer;
using Common.Infrastructure.ImageProcessing.Layers;
using Common.Infrastructure.Interfaces.Instruments;
using Common.Localizer.Helpers;
using Common.Settings;
using Common.Settings.FeaturesDiscoverability;
using Common.UI.Interfaces.MenuItems;
using FenteNo.Filters.Edits;
using FenteNo.Filters.Interfaces;
using FenteNo.Filters.Models;
using FenteNo.Filters.ViewModels;
using FenteNo.Filters.ViewModels.Base;
using FenteNo.Filters.ViewModels.People;

namespace TalleLin.UI.ViewModels.RightPanel.Instruments;

public class PeopleInstrumentViewModel : InstrumentViewModel, IPeopleInstrumentViewModel
{
    private readonly IImageComposerStorage _composerStorage;
    /// <summary>
    /// Identifies this people group, both to PeopleLayersViewModel and in the collapsed-filter
    /// settings.
    /// </summary>
    private readonly int _peopleEditsGroupIndex;
    private readonly ICommonSettings _commonSettings;
    private readonly IDispatcher _dispatcher;
    private readonly string _parentPanelName;

    public override string Name => TranslatorExtension.Translate("People");

    public event Action PeopleInited;
    public PeopleLayersViewModel PeopleLayersViewModel => _peopleLayersViewModel;

    private PeopleLayersViewModel _peopleLayersViewModel;

    public PeopleInstrumentViewModel(PeopleModel model,
        string parentPanelName,
        int peopleEditsGroupIndex,
        IInstrumentCollapser collapser,
        IEditsManager editsManager,
        IImageComposerStorage imageComposerStorage,
        ICommonSettings commonSettings,
        IFeaturesDiscoverabilityHelper featuresDiscoverabilityHelper,
        IDispatcher dispatcher)
        : base(NavigationToViewEnum.ImageOriginalTools, parentPanelName, collapser, model, commonSettings,
            featuresDiscoverabilityHelper, true)
    {
        _composerStorage = imageComposerStorage;
        _peopleEditsGroupIndex = peopleEditsGroupIndex;
        _parentPanelName = parentPanelName;
        _dispatcher = dispatcher;
        _commonSettings = commonSettings;

        // These subscriptions precede InitItems, which is why the handlers null-check
        // _peopleLayersViewModel.
        model.PeopleLayerUpdated += OnPeopleLayerStateUpdated;
        model.AllLayersUpdated += OnAllLayersUpdated;

        InitItems();
    }

    public override void NavigateToFilterPanel()
    {
        // The base navigation runs first, then the layers view switches to the people layer.
        base.NavigateToFilterPanel();
        _peopleLayersViewModel.SwitchToPeopleLayer();
    }

    public override void NavigateFromFilterPanel()
    {
        // Leaves the filter panel, then switches away from the people layer.
        base.NavigateFromFilterPanel();
        _peopleLayersViewModel.SwitchFromPeopleLayer();
    }

    protected override void StartExpand(bool isUserExpandFilter)
    {
    }

    protected override void ExpandFinished()
    {
        // Removes the collapsed mark, so this group is no longer recorded as collapsed.
        _commonSettings.DeleteCollapsedFilters(FilterType, _peopleEditsGroupIndex);
    }

    protected override Task FinishCollapseAsync()
    {
        // Records this group as collapsed under its filter type and index, and completes
        // synchronously.
        _commonSettings.AddCollapsedFilters(FilterType, _peopleEditsGroupIndex);
        return Task.CompletedTask;
    }

    protected override void DeleteCommandExecute()
    {
    }

    protected override void QuickCompareCommandExecute(bool? isQuickCompare)
    {
    }

    private void InitItems()
    {
        // The subscription below is what lets OnPeopleInited relay initialisation to this class's
        // listeners.
        _peopleLayersViewModel = new PeopleLayersViewModel(_composerStorage, _peopleEditsGroupIndex, _dispatcher, _parentPanelName);
        _peopleLayersViewModel.PeopleInited += OnPeopleInited;

        Items.Add(_peopleLayersViewModel);
        Items.Add(new MarginItemViewModel(MarginItemsEnum.Medium));
    }

    private void OnPeopleInited()
    {
        // Raised again on this class, so listeners need not reach into PeopleLayersViewModel.
        PeopleInited?.Invoke();
    }

    public override ObservableCollection<ICommonMenuItem> GetContextMenu()
    {
        return new ObservableCollection<ICommonMenuItem>();
    }

    private void OnPeopleLayerStateUpdated(string layerId)
    {
        // Forwards a single layer's update by id, while OnAllLayersUpdated refreshes every layer.
        _peopleLayersViewModel?.UpdateLayerState(layerId);
    }

    private void OnAllLayersUpdated()
    {
        _peopleLayersViewModel?.UpdateAllLayers();
    }
}
