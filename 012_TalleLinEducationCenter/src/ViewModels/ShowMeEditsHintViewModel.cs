/*
 * Places the Show Me Edits hint at the bottom centre of the image instead of at a stored point.
 * The anchor is half the state's pixel width and its full height; the hint is centred horizontally
 * on it and lifted two hint heights above it. Nothing is shown until the view reports a nonzero
 * HintWidth and HintHeight, and each size change recalculates the position.
 */
using System.Windows;
using Common.Core.Interfaces;
using Common.ImageProcessing.Primitives;
using FenteNo.DAM.Core.Interfaces.Tutorial;
using TalleLin.EducationCenter.Models;

namespace TalleLin.EducationCenter.ViewModels;

/// <summary>
/// Represents ShowMeEdits hint.
/// </summary>
public class ShowMeEditsHintViewModel : HintViewModel
{
    /// <summary>
    /// The base class keeps its render manager private, so this class stores its own reference.
    /// </summary>
    readonly IRenderManager _renderManager;

    /// <summary>
    /// Initializes a new instance of the <see cref="ShowMeEditsHintViewModel"/> class.
    /// </summary>
    /// <param name="hint">Instance of the <see cref="Hint" /> class.</param>
    /// <param name="elementStep">Instance of the <see cref="IElementStep" /> class.</param>
    /// <param name="renderManager">Instance of the <see cref="IRenderManager" /> class.</param>
    public ShowMeEditsHintViewModel(Hint hint, IElementStep elementStep, IRenderManager renderManager) : base(hint, elementStep, renderManager, true)
    {
        _renderManager = renderManager;
    }

    /// <inheritdoc />
    public override void CalculatePosition()
    {
        IImageState imageState = _renderManager.ImageStorage?.ImageState;
        Point hintPositionInPixel = GetCurrentHintPositionInPixel(_renderManager.ImageStorage);
        // Unlike the base class, there is no default size: a width or height of 0 hides the hint.
        if (imageState != null && !IsExecuted && HintWidth != 0 && HintHeight != 0 && imageState.IsPixelPointInImage(hintPositionInPixel))
        {
            Point positionInControl = imageState.GetGridPointFromPixel(hintPositionInPixel, HintWidth, HintHeight);
            // Example: anchor at (600, 800) in the control, width 200 and height 40 give left 500
            // and top 720.
            PositionLeft = positionInControl.X - HintWidth / 2;
            PositionTop = positionInControl.Y - HintHeight * 2;
            IsVisible = true;
            return;
        }
            
        IsVisible = false;
    }

    /// <inheritdoc />
    protected override void HintSizeChangedCommandExecute()
    {
        // Placement depends on the measured size, so every size change repositions the hint.
        CalculatePosition();
    }

    Point GetCurrentHintPositionInPixel(IImageStorage imageStorage)
    {
        if (imageStorage?.ImageInfo != null && imageStorage.ImageState?.ImageStateInfo != null)
        {
            IntSize originalSize = imageStorage.ImageState.ImageStateInfo.ImagePixelSize;
            // Integer division, so a width of 1001 gives an X of 500.
            return new Point(originalSize.Width / 2, originalSize.Height);
        }

        // Without image info the anchor is (0, 0), shown only if the image state counts that point
        // as inside the image.
        return new Point();
    }
}
