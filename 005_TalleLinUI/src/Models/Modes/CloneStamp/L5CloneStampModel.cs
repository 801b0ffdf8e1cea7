/*
 * Drives the clone-and-stamp tool. It forwards clone and stamp points, previews and strokes to the
 * current image composer, records composer states in CloneHistoryManager, and raises events so the
 * view can refresh. InitClone must run first: _isInited gates setting points, cancelling previews
 * and finishing the mode. Navigating to the tool subscribes to render and composer events and sets
 * the toolbar compare and zoom flags. Navigating away closes local history, discarding it if
 * SetIsDiscard(true) was called. Image history callbacks end clone mode before a step and restart
 * it afterwards if the same layer is still current.
 */
using Common.Core.Models.Zoom.Points;
using System.Windows;
using Common.Core;
using Common.Core.Interfaces;
using Common.Core.Managers;
using Common.Core.Models.Brush;
using Common.Core.Models.Image;
using Common.Core.Models.Instruments;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.EventArgs;
using Common.Infrastructure.Events.TopToolbarEnabledEvents;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.ImageProcessing.Composer;
using Common.Infrastructure.ImageProcessing.Layers;
using Common.Infrastructure.ImageProcessing.Layers.Edits;
using Common.Infrastructure.Interfaces.Filters;
using Common.Infrastructure.Interfaces.Managers;
using Common.Infrastructure.Logics;
using Common.ImageProcessing.Base;
using Common.ImageProcessing.Base.Parameters;
using Common.ImageProcessing.Primitives;
using Prism.Events;
using FenteNo.Core.Interfaces.Tutorial;
using TalleLin.UI.Models.Modes.Base;
using Unity;
using Common.Infrastructure.Extensions;
using CyraTo;

namespace TalleLin.UI.Models.Modes.CloneStamp;

public class L5CloneStampModel : BaseStrokesModel
{
    #region Fields

    /// <summary>
    /// Passed as the size argument when local history is started in InitBrush.
    /// </summary>
    private const int SizeLocalHistory = 5;

    private readonly IRenderManager _renderManager;
    private readonly IEventAggregator _eventAggregator;
    private readonly IHintExecutor _hintExecutor;
    private readonly IImageComposerStorage _composer;
    private readonly INavigationManager _navigationManager;
    private readonly CloneHistoryManager _cloneHistoryManager;

    /// <summary>
    /// Set once InitBrush starts clone mode on a layer and cleared by CleanBrush on leaving, so
    /// each visit initialises again.
    /// </summary>
    private bool _isInited;
    /// <summary>
    /// True between StartStroke and StopStroke; CancelPreview does nothing while it is set.
    /// </summary>
    private bool _isBrushing;
    /// <summary>
    /// Last grid size seen by OnImageStateInfoChanged, used to drop notifications that repeat the
    /// same size.
    /// </summary>
    private Size _imagesGridSize;
    /// <summary>
    /// Id of the layer that was current just before an image history step; it is compared with the
    /// current layer after the step.
    /// </summary>
    private string _lastLayerId;
    /// <summary>
    /// The latest clone and stamp points in image coordinates. They are stored in each history
    /// entry and restored from local history steps.
    /// </summary>
    private Offset _currentClonePoint;
    private Offset _currentStampPoint;
    /// <summary>
    /// Passed to FinishLocalHistory when leaving the tool, then reset to false.
    /// </summary>
    private bool _discardChanges;

    #endregion

    #region Events

    public event Action ImageDataChanged;
    public event Action StartClone;
    public event Action<Size> ImagesGridSizeChanged;
    public event Action EditUpdated;
    public event Action EditReseted;

    #endregion

    #region Properties

    /// <summary>
    /// Null while no edits manager has been set, which makes InitBrush and the history restart skip
    /// their work.
    /// </summary>
    public override string EditId => CurrentEditsManager?.EditId;
    public ImagePoint ClonePoint => new(_currentClonePoint.X, _currentClonePoint.Y);
    public ImagePoint StampPoint => new(_currentStampPoint.X, _currentStampPoint.Y);

    #endregion

    #region Constructors

    [InjectionConstructor]
    public L5CloneStampModel(
        IRenderManager renderManager,
        INavigationManager navigationManager,
        IHintExecutor hintExecutor,
        IImageComposerStorage imageComposerStorage,
        IFiltersAvailabilityProvider filtersAvailabilityProvider,
        CloneHistoryManager cloneHistoryManager,
        IEventAggregator eventAggregator,
        IDescriptionInfoProvider descriptionInfoProvider)
        : base(FilterType.CloneAndStamp, filtersAvailabilityProvider, eventAggregator, descriptionInfoProvider)
    {
        _renderManager = renderManager.OrThrowIfNull(nameof(renderManager));
        // The injected aggregator goes only to the base constructor; this field reads the instance
        // held by EventContainer.
        _eventAggregator = EventContainer.EventInstance.EventAggregator;
        _hintExecutor = hintExecutor;
        _composer = imageComposerStorage;
        _navigationManager = navigationManager;
        _cloneHistoryManager = cloneHistoryManager;
        // History subscriptions are made once here, unlike the render and composer subscriptions,
        // which are added and removed per navigation.
        _cloneHistoryManager.ImageHistoryStepChanging += OnImageHistoryStepChanging;
        _cloneHistoryManager.ImageHistoryStepChanged += OnImageHistoryStepChanged;
        _cloneHistoryManager.LocalHistoryStepChanged += OnLocalHistoryStateChanged;
    }

    #endregion

    public override async Task OnNavigateToAsync()
    {
        await base.OnNavigateToAsync();
        _renderManager.ImageStateInfoChanged += OnImageStateInfoChanged;
        _renderManager.ImagesGridSizeChanged += OnImagesGridSizeChanged;
        _composer.ImageZoomDataChanged += OnImageZoomDataChanged;
        // While the tool is active, zoom and quick compare are enabled and split compare is
        // disabled. OnNavigateFromAsync turns split compare back on.
        _eventAggregator.GetEvent<ZoomEnabled>().Publish(true);
        _eventAggregator.GetEvent<SplitCompareEnabled>().Publish(false);
        _eventAggregator.GetEvent<QuickCompareEnabled>().Publish(true);
        _isBrushing = false;
        // Pushes the current grid size at once so the view need not wait for a change event. This
        // path does not update _imagesGridSize.
        var imageSize = _renderManager.ImageStorage?.ImageState?.ImageStateInfo?.ImagesGridSize;
        if (imageSize.HasValue)
        {
            OnImagesGridSizeChanged(imageSize.Value);
        }
    }

    public override async Task OnNavigateFromAsync()
    {
        // Local history is closed before the handlers are removed, keeping or discarding the
        // tool's steps as _discardChanges says.
        _cloneHistoryManager.FinishLocalHistory(_discardChanges);
        await base.OnNavigateFromAsync().FreeContext();
        _renderManager.ImageStateInfoChanged -= OnImageStateInfoChanged;
        _renderManager.ImagesGridSizeChanged -= OnImagesGridSizeChanged;
        _composer.ImageZoomDataChanged -= OnImageZoomDataChanged;
        CleanBrush();
        _discardChanges = false;
        _eventAggregator.GetEvent<SplitCompareEnabled>().Publish(true);
    }

    private void OnImagesGridSizeChanged(Size size) => ImagesGridSizeChanged?.Invoke(size);

    public void OnImageStateInfoChanged(ImageStateInfo imageStateInfo)
    {
        // Example: two state notifications that both report 800×600 raise ImagesGridSizeChanged
        // only once.
        if (imageStateInfo.ImagesGridSize == _imagesGridSize)
            return;

        _imagesGridSize = imageStateInfo.ImagesGridSize;
        ImagesGridSizeChanged?.Invoke(_imagesGridSize);
    }

    public Dictionary<string, List<IParameter>> GetModeCurrentEdit()
    {
        return CurrentEditsManager?.GetParameters();
    }

    internal void SetBrushSettings(Common.Brush.Models.BrushPresetModel brushSetting)
    {
        // Converts the preset with ToMiplType, then calls the base method directly, so the null
        // fallback in the override below is bypassed.
        base.SetBrushSettings(brushSetting.ToMiplType(_renderManager));
    }

    public override void SetBrushSettings(BrushSettingWrapper brushSetting)
    {
        // A null setting falls back to opacity 1.0, radius 0.03 and softness 0.
        if (brushSetting == null)
        {
            brushSetting = new BrushSettingWrapper
            {
                Opacity = 1.0f,
                Radius = 0.03f,
                Softness = 0f
            };
        }

        base.SetBrushSettings(brushSetting);
    }

    private void InitBrush()
    {
        var layer = _composer.CurrentImageComposer?.CurrentLayer;
        // Requires a current layer, a non-empty EditId and no earlier initialisation. Repeated
        // calls do nothing until CleanBrush clears _isInited. UpdateEdit becomes the local history
        // callback.
        if (layer is not null && !string.IsNullOrEmpty(EditId) && !_isInited)
        {
            _isInited = true;
            _cloneHistoryManager.StartLocalHistory(EditId, SizeLocalHistory, UpdateEdit);
            _composer.CurrentImageComposer?.BeginCloneAndStampModeOnLayer(layer.Id, EditId);
        }
    }

    public void InitClone()
    {
        InitBrush();
    }

    public void SetBrushMode(BrushModesEnum brushMode)
    {
        _composer.CurrentImageComposer?.SetBrushMode(brushMode);
    }

    public Point ImagePointToPixelPoint(ImagePoint point)
    {
        // When no image storage exists or the point is default, the method returns a default Point
        // instead of converting.
        if (!CanConvertPoint(point))
        {
            return default;
        }

        var result = _renderManager.ImageStorage.ImageState.GetPixelPointFromImagePoint(point);
        return new Point(result.X, result.Y);
    }

    public bool IsPointInImageRect(Point point)
    {
        bool res = false;
        var imageState = _renderManager?.ImageStorage?.ImageState?.ImageStateInfo;
        if (imageState != null)
        {
            Size imageRect = imageState.ImagesGridSize;
            // The comparisons are strict, so edges count as outside. With an 800×600 grid, (0, 10)
            // gives false and (400, 300) gives true.
            res = point.X > 0 && point.X < imageRect.Width && point.Y > 0 && point.Y < imageRect.Height;
        }

        return res;
    }
    public void SetClonePoint(ImagePoint point)
    {
        // StartClone is raised and local history begun even before initialisation; only storing
        // and forwarding the point needs _isInited.
        RaiseStartClone();
        _cloneHistoryManager.BeginLocalHistoryWithoutSteps();
        if (_isInited)
        {
            var offsetPoint = new Offset(point.X, point.Y);
            _currentClonePoint = offsetPoint;
            _composer.CurrentImageComposer?.SetClonePoint(offsetPoint);
        }
    }

    public void SetStampPoint(ImagePoint point)
    {
        if (_isInited)
        {
            var offsetPoint = new Offset(point.X, point.Y);
            _currentStampPoint = offsetPoint;
            _composer.CurrentImageComposer?.SetStampPoint(offsetPoint);
            // On the first stamp with empty history, the current state is recorded as the baseline
            // that undo can return to.
            if (_cloneHistoryManager.IsHistoryEmpty)
            {
                AddOperationToUndoRedo();
            }
        }
    }

    public void ResetCloneStampPoints()
    {
        _currentStampPoint = default;
        _currentClonePoint = default;
    }

    public void StartStroke()
    {
        _composer.CurrentImageComposer?.StartStroke();
        _isBrushing = true;
        _hintExecutor.InstrumentChanged(FilterType.CloneAndStamp);
    }

    public void Reset()
    {
        ResetCloneStampPoints();
        var layer = _composer.CurrentImageComposer?.CurrentLayer;
        // If history is empty, then add the current working state to undo redo history
        if (_cloneHistoryManager.IsHistoryEmpty)
        {
           AddOperationToUndoRedo();
        }

        if (layer is not null)
        {
            // The edit is reset without raising events and the composer state is dumped. The
            // post-reset state is then recorded, and EditReseted and ImageDataChanged are raised
            // once at the end.
            _composer.CurrentImageComposer?.CurrentLayer?.ResetEdit(EditId, raiseEvents: false);
            _composer.CurrentImageComposer?.DumpState(false);
            AddOperationToUndoRedo();
        }
        RaiseEditReseted();
        RaiseImageDataChanged();
    }

    public void StopStroke()
    {
        // The stroke is finished on the composer and listeners are notified before the resulting
        // state is added to history.
        _isBrushing = false;
        _composer.CurrentImageComposer?.FinishStroke();
        RaiseImageDataChanged();
        AddOperationToUndoRedo();
    }

    public void PreviewStamp(ImagePoint point)
    {
        // Reads CurrentBrushSettings for radius, opacity and softness, so SetBrushSettings must
        // have run before any preview or stroke.
        _composer.CurrentImageComposer?.Preview(
            point: new Offset(point.X, point.Y),
            brushSettings: new RoundBrushSettings(CurrentBrushSettings.Radius, CurrentBrushSettings.Opacity, CurrentBrushSettings.Softness));
    }

    public void CancelPreview()
    {
        // A cancel is skipped during a stroke and before initialisation.
        if (!_isBrushing && _isInited)
        {
            _composer.CurrentImageComposer?.CancelPreview();
        }
    }

    public void Stroke(ImagePoint point)
    {
        _composer.CurrentImageComposer?.Stroke(
            point: new Offset(point.X, point.Y),
            brushSettings: new RoundBrushSettings(CurrentBrushSettings.Radius, CurrentBrushSettings.Opacity, CurrentBrushSettings.Softness));
    }

    public void CompleteCloneAndStamp()
    {
        var composer = _composer.CurrentImageComposer;
        if (_isInited && composer != null)
        {
            composer.FinishCloneAndStampMode();
        }
    }

    public override void SetEditModel(IEditModel editModel, ILayerModel layerModel)
    {
        // A null edit model is ignored and raises no EditUpdated.
        if (editModel != null)
        {
            base.SetEditModel(editModel, layerModel);
            EditUpdated?.Invoke();
        }
    }

    public override void OnEditUpdated()
    {
        base.OnEditUpdated();
        EditUpdated?.Invoke();
    }

    internal void SetIsDiscard(bool discardChanges)
    {
        _discardChanges = discardChanges;
    }

    private void OnImageZoomDataChanged(RenderImageArgs renderImageArgs)
    {
        RaiseImageDataChanged();
    }

    private void RaiseImageDataChanged()
    {
        ImageDataChanged?.Invoke();
    }

    private void RaiseEditReseted()
    {
        EditReseted?.Invoke();
    }

    private void RaiseStartClone()
    {
        StartClone?.Invoke();
    }

    private void CleanBrush()
    {
        if (!_isInited)
        {
            return;
        }

        _isInited = false;
    }

    private bool CanConvertPoint(ImagePoint point)
    {
        // A default ImagePoint is treated as not convertible.
        return _renderManager?.ImageStorage != null && point != default;
    }

    #region History

    private void OnImageHistoryStepChanging()
    {
        // Before an image history step, clone mode is ended and the current layer's id is kept for
        // the check made after the step.
        _composer.CurrentImageComposer?.FinishCloneAndStampMode();
        _lastLayerId = _composer.CurrentImageComposer?.CurrentLayer?.Id;
    }

    private void OnImageHistoryStepChanged()
    {
        var layer = _composer.CurrentImageComposer?.CurrentLayer;
        var module = _navigationManager.GetCurrentModule();
        // Clone mode restarts only when the step left the same layer current, an EditId exists and
        // the navigation manager still reports this tool as the current module.
        if ((layer is not null) &&
            (layer.Id == _lastLayerId) &&
            !string.IsNullOrEmpty(EditId) &&
            (module == NavigationToViewEnum.CloneAndStamp))
        {
            _composer.CurrentImageComposer.BeginCloneAndStampModeOnLayer(layer.Id, EditId);
        }
    }

    private void AddOperationToUndoRedo()
    {
        // Nothing is recorded when the composer is missing or returns an empty state.
        var layerState = _composer.CurrentImageComposer?.StoreCloneAndStamp();
        if (!string.IsNullOrEmpty(layerState))
        {
            var cloneState = new CloneHistoryInfo(EditId, layerState, _currentClonePoint, _currentStampPoint);
            _cloneHistoryManager.AddOperationToUndoRedo(cloneState);
        }
    }

    private void OnLocalHistoryStateChanged(LocalHistoryStepEventArgs e)
    {
        // Only clone-and-stamp step arguments carry points to restore; any other step still raises
        // EditUpdated.
        if (e is CloneAndStampHistoryStepEventArgs cloneEventArgs)
        {
            _currentClonePoint = cloneEventArgs.ClonePoint;
            _currentStampPoint = cloneEventArgs.StampPoint;
        }

        EditUpdated?.Invoke();
    }

    private void UpdateEdit(string editId)
    {
        // The local history callback reports an edit id; EditUpdated is raised only when that id
        // matches this tool's edit.
        if (editId == EditId)
        {
            EditUpdated?.Invoke();
        }
    }
    #endregion
}
