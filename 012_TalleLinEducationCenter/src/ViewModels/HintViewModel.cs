/*
 * Places one tutorial hint over the image and tracks whether its step is done. The constructor
 * translates the hint's name and help text, keeps its pixel position, and subscribes to the
 * element step's StepExecuted so that completing the step sets IsExecuted. CalculatePosition reads
 * the render manager's current image storage, rescales the stored point when the image size
 * differs from the state's pixel size, picks a full or compact size, and converts the point into
 * control coordinates. The hint is hidden once executed or when its point is off the image. A
 * click asks the step to navigate to its tool and then raises HintClicked.
 */
using System;
using System.Windows;
using Common.Core.Interfaces;
using Common.ImageProcessing.Primitives;
using Common.Localizer.Helpers;
using Common.MVVM;
using Prism.Commands;
using FenteNo.DAM.Core.Interfaces.Tutorial;
using TalleLin.EducationCenter.Models;

namespace TalleLin.EducationCenter.ViewModels;

/// <summary>
/// Defines viewmodel of <see cref="IHintViewModel" /> interface.
/// </summary>
public class HintViewModel : ObservableItem, IHintViewModel
{
    readonly IRenderManager _renderManager;

    string _hintName;

    string _helpInfo;

    bool _isHintExecute;

    bool _isHintVisible;

    double _hintPositionLeft;

    double _hintPositionTop;

    double _hintWidth;

    double _hintHeight;

    /// <summary>
    /// Hint position as loaded, in the coordinates of ImageInfo.ImageSize;
    /// GetCurrentHintPositionInPixel maps it onto the image state's pixel size before use.
    /// </summary>
    readonly Point _hintPositionInPixel;

    /// <summary>
    /// Fallback sizes that CalculatePosition uses while the matching width or height property is
    /// still 0.
    /// </summary>
    readonly double _defaultHintWidth = 310;

    readonly double _defaulHintHeight = 80;

    readonly double _defaultCompactHintWidth = 110;

    readonly double _defaultCompactHintHeight = 60;

    DelegateCommand _hintClickCommand;

    DelegateCommand _hintSizeChangedCommand;

    /// <summary>
    /// Chosen through SetUseCompactSize from an overlap flag; when true, CalculatePosition reads
    /// the compact sizes instead of the full ones.
    /// </summary>
    bool _useCompactSize;

    double _compactHintWidth;

    double _compactHintHeight;

    /// <summary>
    /// Occurs when viewmodel is clicked.
    /// </summary>
    public event Action HintClicked;

    /// <inheritdoc/>
    public IElementStep ElementStep { get; private set; }

    /// <inheritdoc/>
    public bool IsShowMeEdits { get; private set; }

    /// <inheritdoc/>
    public string Name
    {
        get => _hintName;
        private set => SetProperty(ref _hintName, value);
    }

    /// <inheritdoc/>
    public string HelpInfo
    {
        get => _helpInfo;
        private set => SetProperty(ref _helpInfo, value);
    }

    /// <inheritdoc/>
    public bool IsExecuted
    {
        get => _isHintExecute;
        // Public setter so the scenario can clear the flag when it unhooks its steps; while true,
        // the hint is hidden on every CalculatePosition.
        set => SetProperty(ref _isHintExecute, value);
    }

    /// <inheritdoc/>
    public bool IsVisible
    {
        get => _isHintVisible;
        protected set => SetProperty(ref _isHintVisible, value);
    }

    /// <inheritdoc/>
    public double PositionLeft
    {
        get => _hintPositionLeft;
        protected set => SetProperty(ref _hintPositionLeft, value);
    }

    /// <inheritdoc/>
    public double PositionTop
    {
        get => _hintPositionTop;
        protected set => SetProperty(ref _hintPositionTop, value);
    }

    /// <inheritdoc/>
    public double HintWidth
    {
        get => _hintWidth;
        set => SetProperty(ref _hintWidth, value);
    }

    /// <inheritdoc/>
    public double HintHeight
    {
        get => _hintHeight;
        set => SetProperty(ref _hintHeight, value);
    }

    /// <inheritdoc/>
    public bool UseCompactSize
    {
        get => _useCompactSize;
        set => SetProperty(ref _useCompactSize, value);
    }

    /// <inheritdoc/>
    public double CompactHintWidth
    {
        get => _compactHintWidth;
        set => SetProperty(ref _compactHintWidth, value);
    }

    /// <inheritdoc/>
    public double CompactHintHeight
    {
        get => _compactHintHeight;
        set => SetProperty(ref _compactHintHeight, value);
    }

    /// <inheritdoc/>
    public DelegateCommand HintClickCommand => _hintClickCommand ??= new DelegateCommand(OnHintClickCommandExecute);

    /// <inheritdoc/>
    public DelegateCommand HintSizeChangedCommand => _hintSizeChangedCommand ??= new DelegateCommand(HintSizeChangedCommandExecute);

    /// <summary>
    /// Initializes a new instance of the <see cref="HintViewModel"/> class.
    /// </summary>
    /// <param name="hint">Instance of the <see cref="Hint"/> class.</param>
    /// <param name="elementStep">Instance of the <see cref="IElementStep"/> class.</param>
    /// <param name="renderManager">Instance of the <see cref="IRenderManager" /> class.</param>
    /// <param name="isShowMeEdits">Value indicates whether it is ShowMeEdits type.</param>
    public HintViewModel(Hint hint, IElementStep elementStep, IRenderManager renderManager, bool isShowMeEdits = false)
    {
        _renderManager = renderManager;
        // A missing name or help text leaves the property null instead of failing on Translate.
        Name = hint.HintName?.Translate(); 
        HelpInfo = hint.HelpInfo?.Translate();
        _hintPositionInPixel = hint.HintPositionInPixel;
        // The step reporting completion marks this hint executed, which hides it on the next
        // CalculatePosition and keeps the scenario from hooking the step again.
        elementStep.StepExecuted += OnStepExecuted;
        ElementStep = elementStep;
        IsShowMeEdits = isShowMeEdits;
    }
    
    /// <inheritdoc />
    public virtual void CalculatePosition()
    {
        // Both values come from the same storage; a null ImageStorage gives a null image state,
        // and the hint is hidden.
        IImageState imageState = _renderManager.ImageStorage?.ImageState;
        Point hintPositionInPixel = GetCurrentHintPositionInPixel(_renderManager.ImageStorage);
        if (imageState != null && !IsExecuted && imageState.IsPixelPointInImage(hintPositionInPixel))
        {
            // A stored size of 0 means no size yet, so the default is used: compact mode with
            // CompactHintWidth 0 gives 110, full mode with HintWidth 250 gives 250.
            double hintWidth = UseCompactSize
                ? CompactHintWidth != 0
                    ? CompactHintWidth
                    : _defaultCompactHintWidth
                :
                HintWidth != 0
                    ? HintWidth
                    : _defaultHintWidth;

            double hintHeight = UseCompactSize
                ? CompactHintHeight == 0
                    ? _defaultCompactHintHeight
                    : CompactHintHeight
                :
                HintHeight == 0
                    ? _defaulHintHeight
                    : HintHeight;

            // The returned X and Y become PositionLeft and PositionTop as they are, without the
            // offsets the Show Me Edits subclass applies.
            Point positionInControl = imageState.GetGridPointFromPixel(hintPositionInPixel, hintWidth, hintHeight);
            PositionLeft = positionInControl.X;
            PositionTop = positionInControl.Y;
            IsVisible = true;
            return;
        }

        // Reached when there is no image state, the step is already executed, or the point lies
        // outside the image.
        IsVisible = false;
    }

    /// <inheritdoc />
    public void OnStepExecuted()
    {
        IsExecuted = true;
    }

    /// <inheritdoc />
    public void SetUseCompactSize(bool isOverlapping)
    {
        UseCompactSize = isOverlapping;
    }

    /// <summary>
    /// Executes actions after HintSizeChanged command.
    /// </summary>
    protected virtual void HintSizeChangedCommandExecute()
    {
    }

    /// <summary>
    /// Private, so the subclass's method of the same name does not replace it; the base
    /// CalculatePosition always uses this version. Example: stored (100, 50), actual 1000x500,
    /// state 4000x2000 gives (400, 200).
    /// </summary>
    Point GetCurrentHintPositionInPixel(IImageStorage imageStorage)
    {
        if (imageStorage?.ImageInfo != null && imageStorage.ImageState?.ImageStateInfo != null)
        {
            IntSize actualSize = imageStorage.ImageInfo.ImageSize;
            IntSize originalSize = imageStorage.ImageState.ImageStateInfo.ImagePixelSize;

            // Equal sizes need no scaling, and an empty actual size is never used as a divisor;
            // both cases return the stored point unchanged.
            if (actualSize != originalSize && !actualSize.IsEmpty)
            {
                return new Point(
                    _hintPositionInPixel.X / actualSize.Width * originalSize.Width,
                    _hintPositionInPixel.Y / actualSize.Height * originalSize.Height);
            }
        }

        return _hintPositionInPixel;
    }

    /// <summary>
    /// Navigation runs before HintClicked; a null step skips navigation but the event is still
    /// raised.
    /// </summary>
    void OnHintClickCommandExecute()
    {
        ElementStep?.NavigateTo();
        HintClicked?.Invoke();
    }
}
