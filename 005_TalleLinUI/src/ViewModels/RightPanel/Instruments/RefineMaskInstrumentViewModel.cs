/*
 * Runs a mask-refining brush for the FilterModel that the collapser currently holds as its masking
 * instrument. EnterToolMode does nothing unless such a filter is current. Otherwise it expands,
 * which subscribes to MaskChanged and the filter's brush-mode changes. It then moves navigation
 * from Paint into mask mode and starts the brush. ExitToolMode collapses the tool, clears the
 * masking instrument, hands the discard flag to the model, finishes the collapse and stops the
 * brush. Each MaskChanged event makes the current filter raise its own update.
 */
using Common.Brush.ViewModels;
using Common.Core.Events.DocumentEvents;
using Common.Core.Interfaces.Instruments;
using Common.Core.Models.Instruments;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces.Instruments;
using Common.Infrastructure.Interfaces.Managers;
using Common.Localizer.Helpers;
using Common.Settings;
using Common.Settings.FeaturesDiscoverability;
using Common.UI.Interfaces.MenuItems;
using CyraTo;
using Prism.Events;
using FenteNo.DAM.Infrastructure.ViewModels.Instruments;
using FenteNo.Filters.Edits;
using FenteNo.Filters.Interfaces;
using FenteNo.Filters.Models;
using FenteNo.Filters.ViewModels.Base;
using FenteNo.Filters.ViewModels.BaseEffects;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using TalleLin.UI.Models.Modes;

namespace TalleLin.UI.ViewModels.RightPanel.Instruments;

/// <summary>
/// Refine mask instrument view model.
/// </summary>
public class RefineMaskInstrumentViewModel : InstrumentViewModel, ITool
{
    private readonly INavigationManager _navigationManager;
    private readonly PaintBrushSettingsViewModel _brushSettingsViewModel;
    private readonly IInstrumentCollapser _collapser;
    private readonly IEventAggregator _eventAggregator;
    private readonly RefineMaskModel _model;

    /// <summary>
    /// Created once in InitItems and the only item in the panel.
    /// </summary>
    private BokehMaskFilterItemViewModel _maskSettings;
    /// <summary>
    /// Kept so that FinishCollapseAsync can remove the MaskChanged subscription.
    /// </summary>
    private SubscriptionToken _maskChangedToken;

    /// <inheritdoc/>
    public override string Name => TranslatorExtension.Translate("Refine Mask");

    /// <inheritdoc/>
    public string Icon => null;

    /// <inheritdoc/>
    public string Hint => null;

    /// <summary>
    /// Initializes a new instance of the <see cref="RefineMaskInstrumentViewModel"/> class.
    /// </summary>
    /// <param name="model">Refine mask model.</param>
    /// <param name="parentPanelName">Parent panel name.</param>
    /// <param name="collapser">Instrument collapser.</param>
    /// <param name="editsManager">Edits manager.</param>
    /// <param name="commonSettings">Common settings.</param>
    /// <param name="brushSettingsViewModel">Paint brush viewmodel.</param>
    /// <param name="featuresDiscoverabilityHelper">Feature discoverability helper.</param>
    /// <param name="navigationManager">Navigation manager.</param>
    public RefineMaskInstrumentViewModel(
        RefineMaskModel model,
        string parentPanelName,
        IInstrumentCollapser collapser,
        IEditsManager editsManager,
        ICommonSettings commonSettings,
        PaintBrushSettingsViewModel brushSettingsViewModel,
        IFeaturesDiscoverabilityHelper featuresDiscoverabilityHelper,
        INavigationManager navigationManager,
        IEventAggregator eventAggregator)
        : base(
            NavigationToViewEnum.EditRefineMask,
            parentPanelName,
            collapser,
            model,
            commonSettings,
            featuresDiscoverabilityHelper)
    {
        _model = model;
        _collapser = collapser;
        _navigationManager = navigationManager;
        _brushSettingsViewModel = brushSettingsViewModel;
        _eventAggregator = eventAggregator;

        InitItems();
    }

    /// <inheritdoc/>
    protected override void StartExpand(bool isUserExpandFilter)
    {
        // The as-cast yields null for any other instrument type. The property pattern then matches
        // only non-null brush settings, so nothing is subscribed unless a filter with brush
        // settings is current.
        FilterModel filterModel = (_collapser.CurrentMaskingInstrument as FilterModel);
        if (filterModel?.BrushSettings is { } brushSettings)
        {
            _maskChangedToken = _eventAggregator.GetEvent<MaskChanged>().Subscribe(UpdateFilter);
            // The mask item and its brush settings panel both start from the filter's current
            // brush mode.
            _maskSettings.SetCurrentBrushMode(brushSettings.SelectedBrushMode);
            _maskSettings.BrushSettingsViewModel.UpdateSelectedOption(brushSettings.SelectedBrushMode);
            brushSettings.BrushModeChanged += OnBrushModeChanged;
        }
        base.StartExpand(isUserExpandFilter);
    }
    /// <inheritdoc/>
    protected override async Task FinishCollapseAsync()
    {
        _eventAggregator.GetEvent<MaskChanged>().Unsubscribe(_maskChangedToken);
        // Navigation returns to Paint only if this tool's module is still current. The navigation
        // task is not awaited.
        if (_navigationManager.IsCurrentModule(Mode))
        {
            _navigationManager.NavigateToModuleAsync(NavigationToViewEnum.Paint);
        }
        FilterModel filterModel = (_collapser.CurrentMaskingInstrument as FilterModel);
        // The handler is detached from the brush settings of whichever FilterModel is current at
        // this point.
        if (filterModel?.BrushSettings is { } brushSettings)
        {
            brushSettings.BrushModeChanged -= OnBrushModeChanged;
        }
        await base.FinishCollapseAsync();
    }

    /// <inheritdoc/>
    protected override void DeleteCommandExecute()
    { }

    /// <inheritdoc/>
    protected override void QuickCompareCommandExecute(bool? isQuickCompare)
    { }

    /// <summary>
    /// Initialize all filter items to UI.
    /// </summary>
    private void InitItems()
    {
        // The guard means repeated calls add the mask item only once.
        if (_maskSettings == null)
        {
            _maskSettings = new BokehMaskFilterItemViewModel(_brushSettingsViewModel);
            Items.Add(_maskSettings);
        }
    }

    /// <summary>
    /// Each mask change makes the current filter raise its update, so the filter's listeners see
    /// brush edits.
    /// </summary>
    private void UpdateFilter()
    {
        (_collapser.CurrentMaskingInstrument as FilterModel)?.RaiseFilterUpdated();
    }

    /// <summary>
    /// Enable Paint to mask.
    /// </summary>
    protected void EnableMasking()
    {
        // Switches to mask mode only from Paint. From any other module, nothing happens.
        if (_navigationManager.IsCurrentModule(NavigationToViewEnum.Paint))
        {
            _navigationManager.NavigateToModuleAsync(MaskMode);
        }
    }

    /// <inheritdoc/>
    public override void NavigateFromFilterPanel()
    {
        base.NavigateFromFilterPanel();
        ExitToolMode(false);
    }

    /// <inheritdoc/>
    public override ObservableCollection<ICommonMenuItem> GetContextMenu()
    {
        // A fresh empty collection, so this tool offers no context-menu entries.
        return new ObservableCollection<ICommonMenuItem>();
    }

    /// <inheritdoc/>
    public void EnterToolMode()
    {
        if (_collapser.CurrentMaskingInstrument is FilterModel)
        {
            // Expansion runs first, so subscriptions and the brush mode are in place before
            // navigation enters mask mode and the brush starts.
            StartExpand(true);
            ExpandFinished();
            EnableMasking();
            _model.StartBrush();
        }
    }

    /// <inheritdoc/>
    public void ExitToolMode(bool discardChanges)
    {
        // The masking instrument is cleared before FinishCollapseAsync runs. The collapse is not
        // awaited, so FinishBrush can run before it completes.
        StartCollapse();
        _collapser.SetCurrentMaskingInstrument(null);
        _model.SetIsDiscard(discardChanges);
        _ = FinishCollapseAsync();
        _model.FinishBrush();
    }

    private void OnBrushModeChanged(BrushModeEnum mode)
    {
        // Keeps the mask item's shown mode in step with the filter's brush settings.
        _maskSettings.SetCurrentBrushMode(mode);
    }

    /// <inheritdoc/>
    public void SendSaveAnalyticEvent()
    { }
}
