/*
 * Drives the background-removal masking tab. On each visit it starts an AI preview on the current
 * image composer and waits for the detected objects, then wraps each object in a selectable item
 * view model for the panel. The base class's remove command calls RemoveBackground, which locks
 * those items and asks the composer to remove the background. The composer's completion event then
 * moves the tab into its removed state. Brush history steps re-sync which items are checked, and a
 * mask-cleared event unchecks them. When a main object is present, it is re-checked and disabled
 * after every rebuild or sync.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Common.Brush.ViewModels;
using Common.Core;
using Common.Core.Events.DocumentEvents;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Instruments;
using Common.ImageProcessing.Primitives;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.Interfaces.Instruments;
using Common.Infrastructure.Interfaces.Loggers;
using Common.Infrastructure.Interfaces.Managers;
using Common.Infrastructure.Logics.Loggers;
using Common.Localizer.Helpers;
using Prism.Events;
using FenteNo.Filters.ViewModels.Buttons;
using TalleLin.UI.Models.RightPanel;

namespace TalleLin.UI.ViewModels.RightPanel.Masking.Tabs;

public class BackgroundRemovalTabViewModel : BaseBackgroundRemovalTabViewModel
{
    private readonly IImageComposerStorage _composerStorage;
    private readonly IUIController _uiController;
    private readonly ICurrentInstrumentStorage _instrumentStorage;
    private readonly IBrushHistoryManager _brushHistoryManager;
    private readonly INavigationManager _navigationManager;
    private readonly IPerformanceLogger _performanceLogger;
    /// <summary>
    /// Hidden once a removal completes or results are cleared. Shown again when new results arrive
    /// or the tab is reset.
    /// </summary>
    private bool _isMaskObjectsVisible;
    
    /// <summary>
    /// Null until the first AI result arrives, and null again after CleanPreviousResults. A new
    /// result replaces the whole collection instead of editing it, so views learn of changes only
    /// through the MaskObjects notifications raised by hand.
    /// </summary>
    public ObservableCollection<BackgroundMaskObjectViewModel> MaskObjects { get; private set; }

    /// <summary>
    /// True only when the collection exists and holds at least one item. Every place that replaces
    /// MaskObjects raises this by hand.
    /// </summary>
    public bool IsRemoveButtonVisible => MaskObjects?.Any() == true;

    public bool IsMaskObjectsVisible
    {
        get => _isMaskObjectsVisible;
        set => SetProperty(ref _isMaskObjectsVisible, value);
    }
    
    public BackgroundRemovalTabViewModel(
        PaintBrushSettingsViewModel brushSettingsViewModel,
        INavigationManager navigationManager,
        IUIController uiController,
        IEventAggregator eventAggregator,
        IBrushHistoryManager brushHistoryManager,
        IImageComposerStorage composerStorage,
        ICurrentInstrumentStorage instrumentStorage)
        : base(MaskingType.BackgroundRemoval, brushSettingsViewModel, composerStorage,
            navigationManager, eventAggregator, brushHistoryManager, instrumentStorage, uiController)
    {
        _composerStorage = composerStorage;
        _instrumentStorage = instrumentStorage;
        _uiController = uiController;
        _navigationManager = navigationManager;
        _brushHistoryManager = brushHistoryManager;
        // Each local history step rebuilds the checked state of the items from that step's data;
        // see OnLocalHistoryStepChanged.
        _brushHistoryManager.LocalHistoryStepChanged += OnLocalHistoryStepChanged;
        _performanceLogger = LoggersFactory.CreatePerformanceLogger();
    }

    public override void OnNavigateTo()
    {
        // The timing started here ends in OnAiMaskingReceived, so it covers the time from entering
        // the tab until the AI objects arrive.
        _performanceLogger.WriteLogStart(TypeName, true);
        base.OnNavigateTo();
        if (_composerStorage.CurrentImageComposer != null)
        {
            _composerStorage.CurrentImageComposer.StartBackgroundRemovalPreview();
            // Paired with the removal in OnNavigateFrom, so repeat visits do not stack a second
            // handler.
            _composerStorage.CurrentImageComposer.BackgroundRemovalObtained += OnAiMaskingReceived;
            RaisePropertyChanged(nameof(IsInProgress));
        }
    }
    
    public override void OnNavigateFrom()
    {
        if (_composerStorage.CurrentImageComposer != null)
        {
            _composerStorage.CurrentImageComposer.BackgroundRemovalObtained -= OnAiMaskingReceived;
        }

        // Unless the user moved on to the brush module, the right panel is sent back to the
        // general masking panel.
        if (!_navigationManager.IsCurrentModule(NavigationToViewEnum.Brush))
        {
            _navigationManager.NavigateToModuleAsync(NavigationToViewEnum.MaskingRightPanel);
        }
        base.OnNavigateFrom();
    }

    protected override void ResetTabState()
    {
        // Unlike the base version, this does not call CleanPreviousResults. The detected items and
        // the ready flag survive; the items are only unchecked and re-enabled.
        ResetRemoveState();
        MaskObjects?.ForEachNullSafe(x =>
        {
            x.IsChecked = false;
            x.IsEnabled = true;
        });
        // Runs after the loop, so the main object ends up checked and disabled even though the
        // loop just cleared it.
        UpdateMainObjectButton();
        IsMaskObjectsVisible = true;
        RaisePropertyChanged(nameof(MaskObjects));
    }

    protected override void OnAiMaskingReceived(IReadOnlyCollection<AIMaskingObject> maskingObjects)
    {
        // Each call replaces the collection. For example, a result of three objects yields three
        // fresh item view models, and any earlier items are dropped along with their checked
        // state.
        MaskObjects = maskingObjects
            .Select(x => CreateMaskObject(x))
            .ToObservableCollection();

        UpdateMainObjectButton();
        IsMaskObjectsVisible = true;
        RaisePropertyChanged(nameof(MaskObjects));
        RaisePropertyChanged(nameof(IsRemoveButtonVisible));
        // The base call marks the results as ready and raises IsInProgress, which hides the
        // progress text.
        base.OnAiMaskingReceived(maskingObjects);
        _performanceLogger.WriteLogEnd(TypeName);
    }

    protected override void BackgroundRemoved()
    {
        IsMaskObjectsVisible = false;
        // Removes the handler added in RemoveBackground, so one removal completes one time.
        _composerStorage.CurrentImageComposer.MaskBackgroundRemoved -= OnBackgroundRemoved;
    }

    protected override void UpdateProperties()
    {
        RaisePropertyChanged(nameof(IsRemoving));
        RaisePropertyChanged(nameof(RemoveButtonText));
    }

    protected override void RemoveBackground()
    {
        // Items stay locked while removal runs; only ResetTabState re-enables them.
        MaskObjects?.ForEachNullSafe(x => x.IsEnabled = false);
        RaisePropertyChanged(nameof(MaskObjects));
        _composerStorage.CurrentImageComposer.RemoveBackgroundForMask();
        _composerStorage.CurrentImageComposer.MaskBackgroundRemoved += OnBackgroundRemoved;
    }

    protected override void CleanPreviousResults()
    {
        // Runs when the current layer changes and when leaving the tab after a removal. The base
        // chain clears the ready flag and the removal state, so IsInProgress reads true again.
        MaskObjects = null;
        RaisePropertyChanged(nameof(MaskObjects));
        RaisePropertyChanged(nameof(IsRemoveButtonVisible));
        IsMaskObjectsVisible = false;
        base.CleanPreviousResults();
    }

    private void OnLocalHistoryStepChanged(LocalHistoryStepEventArgs e)
    {
        IReadOnlyList<AIMaskingObject> actualObjects = null;
        (e as MaskingLocalHistoryStepEventArgs)?.MaskingObjects?.TryGetValue(Type, out actualObjects);
        MaskObjects?.ForEachNullSafe(x => x.IsChecked = actualObjects?.Contains(x.MaskingObject) == true);
        // Applied again after the sync, so the main object stays checked even when the step's list
        // does not contain it.
        UpdateMainObjectButton();
    }

    private BackgroundMaskObjectViewModel CreateMaskObject(AIMaskingObject maskingObject) =>
        new BackgroundMaskObjectViewModel(
            _composerStorage,
            _instrumentStorage,
            _uiController,
            _brushHistoryManager,
            maskingObject);
    
    private void UpdateMainObjectButton()
    {
        // When no item matches MainObject, nothing changes.
        var mainObjectButton = MaskObjects?.FirstOrDefault(x => x.MaskingObject == AIMaskingObject.MainObject);
        if (mainObjectButton != null)
        {
            mainObjectButton.IsChecked = true;
            mainObjectButton.IsEnabled = false;
        }
    }
}
