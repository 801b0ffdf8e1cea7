/*
 * Shared logic for background-removal tabs: a remove command, a three-state button label,
 * refinement brush modes and a transparent-background toggle. Removal runs in a fixed order. First
 * the command sets the started flag. Then the subclass starts the work in RemoveBackground, and
 * the subclass's completion handler calls OnBackgroundRemoved, which sets IsRemoved and marks the
 * layer as masked. Expanding refinements opens the refinement brush module with softness forced to
 * zero; collapsing restores the softness and clears the mode. On the first layer the transparency
 * toggle is forced on and disabled, while the user's choice for other layers is cached and
 * reapplied when layers move.
 */
using System.Linq;
using System.Windows.Input;
using Common.Brush.ViewModels;
using Common.ImageProcessing.Primitives;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.LayersEvents;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.Interfaces.Loggers;
using Common.Infrastructure.Interfaces.Managers;
using Common.Infrastructure.Logics.Loggers;
using Common.Localizer.Helpers;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Instruments;
using Prism.Commands;
using Prism.Events;
using FenteNo.Filters.ViewModels.Buttons;

namespace TalleLin.UI.ViewModels.RightPanel.Masking.Tabs;

public abstract class BaseBackgroundRemovalTabViewModel : BaseAiTabViewModel
{
    private readonly IImageComposerStorage _composerStorage;
    private readonly ICurrentInstrumentStorage _instrumentStorage;
    private readonly INavigationManager _navigationManager;
    private readonly IUIController _uiController;
    private readonly IEventAggregator _eventAggregator;
    private readonly IBrushHistoryManager _brushHistoryManager;
    /// <summary>
    /// Set by the remove command and cleared by ResetRemoveState. Together with _isRemoved it picks
    /// the button label.
    /// </summary>
    private bool _isRemovingStarted;
    private bool _isRemoved;
    private bool _iBackgroundTransparentEnabled;
    private bool _isBackgroundTransparent;
    /// <summary>
    /// The last transparency the user chose on a non-first layer. It starts true and is reapplied
    /// whenever the current layer is not the first.
    /// </summary>
    private bool _cacheBackgroundTransparent;
    private bool _isRefinementsExpanded;
    /// <summary>
    /// Kept across expand and collapse, so reopening refinements returns to the last mode. It is
    /// None before the first expand, which maps to Transition.
    /// </summary>
    private RefinementMode _currentRefinementMode;
    /// <summary>
    /// Brush softness saved on expand and written back on collapse. It stays 0 until refinements
    /// are first expanded.
    /// </summary>
    private int _previousSoftness;
    private readonly IPerformanceLogger _logger;
    private DelegateCommand _removeBackgroundCommand;
    private DelegateCommand _refinementsExpandedCommand;
    private DelegateCommand _refinementsCollapsedCommand;
    private DelegateCommand<bool?> _backgroundRefinementCommand;
    private SubscriptionToken _layersMovedSubscription;

    public PaintBrushSettingsViewModel PaintSettingsViewModel { get; }

    /// <summary>
    /// The removed flag is checked first. Removed shows Removed!, started but not removed shows
    /// Removing..., and neither shows Remove.
    /// </summary>
    public string RemoveButtonText => (_isRemoved ? TranslatorExtension.Translate("Removed!") : 
        _isRemovingStarted ? TranslatorExtension.Translate("Removing...") : TranslatorExtension.Translate("Remove"));

    /// <summary>
    /// True only between the remove command and the completion handler.
    /// </summary>
    public bool IsRemoving => _isRemovingStarted && !_isRemoved;
    
    public bool IsExpandedByDefault { get; set; }

    public ICommand RemoveBackgroundCommand => _removeBackgroundCommand ??= new DelegateCommand(RemoveBackgroundCommandExecute);
    
    public DelegateCommand<bool?> BackgroundRefinementCommand => _backgroundRefinementCommand ??= new DelegateCommand<bool?>(BackgroundRefinementCommandExecute);
    
    public DelegateCommand RefinementsExpandedCommand => _refinementsExpandedCommand ??= new DelegateCommand(RefinementsExpandedCommandExecute);
    
    public DelegateCommand RefinementsCollapsedCommand => _refinementsCollapsedCommand ??= new DelegateCommand(RefinementsCollapsedCommandExecute);

    public RefinementModeRadioButtonsViewModel RefinementModeButtons { get; }
    
    public bool IsRemoved
    {
        get => _isRemoved;
        set => SetProperty(ref _isRemoved, value);
    }
    
    public bool IsBackgroundTransparent
    {
        get => _isBackgroundTransparent;
        set => SetProperty(ref _isBackgroundTransparent, value);
    }

    public bool IsRefinementsExpanded
    {
        get => _isRefinementsExpanded;
        set => SetProperty(ref _isRefinementsExpanded, value);
    }

    public bool IsBackgroundTransparentEnabled
    {
        get => _iBackgroundTransparentEnabled;
        set => SetProperty(ref _iBackgroundTransparentEnabled, value);
    }

    public BaseBackgroundRemovalTabViewModel(
        MaskingType type,
        PaintBrushSettingsViewModel brushSettingsViewModel,
        IImageComposerStorage composerStorage,
        INavigationManager navigationManager,
        IEventAggregator eventAggregator,
        IBrushHistoryManager brushHistoryManager,
        ICurrentInstrumentStorage instrumentStorage,
        IUIController uiController)
        : base(type, composerStorage, navigationManager, eventAggregator, instrumentStorage)
    {
        _composerStorage = composerStorage;
        _instrumentStorage = instrumentStorage;
        _navigationManager = navigationManager;
        _uiController = uiController;
        _eventAggregator = eventAggregator;
        _brushHistoryManager = brushHistoryManager;
        RefinementModeButtons =
            new RefinementModeRadioButtonsViewModel(
                TranslatorExtension.Translate("Transition"),
                TranslatorExtension.Translate("Object"),
                TranslatorExtension.Translate("Background"),
                SetTransitionMode, 
                SetObjectMode, 
                SetBackgroundMode);
        PaintSettingsViewModel = brushSettingsViewModel;
        // Transparent by default. The cache starts the same, so a non-first layer also opens
        // transparent.
        _isBackgroundTransparent = true;
        _cacheBackgroundTransparent = true;
        _logger = LoggersFactory.CreatePerformanceLogger();
    }

    public override void OnNavigateTo()
    {
        base.OnNavigateTo();
        // Each layer move re-evaluates transparency, because moving layers can change whether the
        // current layer is the first one.
        _layersMovedSubscription = _eventAggregator.GetEvent<LayerMoved>().Subscribe(UpdateTransparentBackground);
    }

    public override void OnNavigateFrom()
    {
        // The base runs first, dropping the MaskCleared subscription and possibly restoring the
        // center panel. Only then are refinements collapsed and the softness restored.
        base.OnNavigateFrom();
        if (IsRefinementsExpanded)
        {
            RefinementsCollapsedCommandExecute();
        }
        // A finished removal is not kept across visits; one still in progress is left as it is.
        if (IsRemoved)
        {
            CleanPreviousResults();
        }
        _eventAggregator.GetEvent<LayerMoved>().Unsubscribe(_layersMovedSubscription);
    }
    
    public override void Unload()
    {
        base.Unload();
        // Open refinements are collapsed by ResetRemoveState, which restores the softness.
        CleanPreviousResults();
    }

    protected abstract void BackgroundRemoved();

    protected abstract void UpdateProperties();

    protected void OnBackgroundRemoved()
    {
        IsRemoved = true;
        UpdateProperties();
        BackgroundRemoved();
        _composerStorage.CurrentImageComposer?.CurrentLayer?.SetHasMask(true);
        _uiController.RaiseFilterMaskChanged();
        // Ends the timing log started in the remove command.
        _logger.WriteLogEnd(MaskingType.BackgroundRemoval.ToString());
    }

    protected abstract void RemoveBackground();

    protected void RefinementsCollapsedCommandExecute()
    {
        // Restores the softness saved on expand. With no selected option, nothing is written back.
        if (PaintSettingsViewModel?.SelectedOption != null)
        {
            PaintSettingsViewModel.SelectedOption.Softness = _previousSoftness;
        }
        _instrumentStorage.CurrentMaskingInstrument?.BrushSettings
            .SetRefinementMode(RefinementMode.None);
        // The composer mode and the center panel are reset only while the refinement brush module
        // is current. The instrument's mode is cleared in either case.
        if(_navigationManager.IsCurrentModule(NavigationToViewEnum.RefinementsBrush))
        {
            _composerStorage.CurrentImageComposer?.SetRefinementMode(RefinementMode.None);
            _navigationManager.NavigateToModuleAsync(NavigationToViewEnum.MaskingCenterPanel).DontAwait();
        }
    }

    protected void UpdateTransparentBackground()
    {
        // On the first layer the toggle is disabled and the background forced transparent without
        // touching the cache, so the user's earlier choice comes back when another layer becomes
        // current.
        if (IsFirstLayer())
        {
            IsBackgroundTransparentEnabled = false;
            SetTransparentBackground(true);
            return;
        }
        IsBackgroundTransparentEnabled = true;
        SetTransparentBackground(_cacheBackgroundTransparent);
    }

    protected override void CleanPreviousResults()
    {
        base.CleanPreviousResults();
        ResetRemoveState();
    }
    
    protected void ResetRemoveState()
    {
        if (IsRefinementsExpanded)
        {
            RefinementsCollapsedCommandExecute();
        }
        IsRefinementsExpanded = false;
        IsRemoved = false;
        _isRemovingStarted = false;
        RaisePropertyChanged(nameof(RemoveButtonText));
    }

    protected override void ResetTabState()
    {
        CleanPreviousResults();
        _navigationManager.NavigateToModuleAsync(NavigationToViewEnum.MaskingCenterPanel).DontAwait();
    }
    
    private void BackgroundRefinementCommandExecute(bool? isBackgroundRefinementEnabled)
    {
        // A null value from the bound control is ignored. True means transparent; false means
        // opaque.
        if (isBackgroundRefinementEnabled.HasValue)
        {
            var isTransparentBackground = true;
            if (!isBackgroundRefinementEnabled.Value)
            {
                isTransparentBackground = false;
            }
            SetTransparentBackground(isTransparentBackground);
            // On the first layer the choice is applied but not cached, because transparency is
            // forced there.
            if (!IsFirstLayer())
            {
                _cacheBackgroundTransparent = isTransparentBackground;     
            }
        }
    }

    private bool IsFirstLayer()
    {
        var isFirstLayer = true;
        var currentLayer = _composerStorage.CurrentImageComposer?.CurrentLayer;
        if (currentLayer != null)
        {
            // An index of 0 counts as the first layer. Any other index, including -1 when the
            // layer is not in the list, counts as not first. A missing composer or current layer
            // also counts as first.
            var layerIDs = _composerStorage.CurrentImageComposer.GetLayers().ToList().IndexOf(currentLayer);
            if (layerIDs != default)
            {
                isFirstLayer = false;
            }
        }
        return isFirstLayer;
    }

    private void RefinementsExpandedCommandExecute()
    {
        // The first expand uses Transition. Later expands reuse the last mode, and the radio
        // buttons are synced to match.
        var refinementMode = _currentRefinementMode == RefinementMode.None ? RefinementMode.Transition : _currentRefinementMode;
        RefinementModeButtons.SetRefinementMode(refinementMode);
        SetRefinementMode(refinementMode);
        UpdateTransparentBackground();
        _navigationManager.NavigateToModuleAsync(NavigationToViewEnum.RefinementsBrush).DontAwait();
        // Softness is saved before it is zeroed, so collapsing can restore it.
        _previousSoftness = PaintSettingsViewModel.SelectedOption.Softness;
        PaintSettingsViewModel.SelectedOption.Softness = 0;
    }

    private void RemoveBackgroundCommandExecute()
    {
        // Without a composer the command does nothing, and the label stays Remove.
        if (_composerStorage.CurrentImageComposer != null)
        {
            _isRemovingStarted = true;
            UpdateProperties();
            _logger.WriteLogStart(MaskingType.BackgroundRemoval.ToString(), false);
            RemoveBackground();
            // The history operation is added right after the subclass starts the removal, not when
            // it completes.
            _brushHistoryManager.AddOperation(MaskingType.BackgroundRemoval);
        }
    }

    private void SetBackgroundMode() => SetRefinementMode(RefinementMode.Background);

    private void SetObjectMode() => SetRefinementMode(RefinementMode.Object);

    private void SetTransitionMode() => SetRefinementMode(RefinementMode.Transition);

    private void SetRefinementMode(RefinementMode refinementMode)
    {
        // Stores the mode for the next expand, then applies it to the instrument's brush settings
        // and to the composer, skipping whichever is absent.
        _currentRefinementMode = refinementMode;
        _instrumentStorage.CurrentMaskingInstrument?.BrushSettings.SetRefinementMode(refinementMode);
        _composerStorage.CurrentImageComposer?.SetRefinementMode(refinementMode);
    }

    private void SetTransparentBackground(bool isTransparent)
    {
        // Sets the bound flag and the composer preview together, so the two stay in step.
        IsBackgroundTransparent = isTransparent;
        _composerStorage.CurrentImageComposer?.SetTransparentBackground(isTransparent);
    }
}
