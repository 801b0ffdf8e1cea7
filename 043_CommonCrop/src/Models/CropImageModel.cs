using System;
using System.Collections.Generic;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Instruments;
using Common.Core.Models.Instruments.Settings;
using Common.ImageProcessing.Primitives;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.CropEvents;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.ImageProcessing.Composer;
using Common.Infrastructure.ImageProcessing.Layers;
using Common.Infrastructure.ImageProcessing.Layers.Edits;
using Common.Infrastructure.Interfaces.Filters;
using Common.Infrastructure.Logics;

namespace Common.Crop.Models
{
    /// <summary>
    /// The crop of the image being edited, shared by the crop panel and the crop screen: the
    /// aspect asked for, which becomes the one in force (a rotation turns its width and height
    /// about), and the crop frame on the image, which Done makes the image's crop. The image view
    /// draws no frame, so the frame is the whole image for the original aspect and the largest
    /// centred rectangle of any other; a free aspect keeps it as it is. As the crop instrument's
    /// model it has no edit, mask or adjustments of its own.
    /// </summary>
    public class CropImageModel : IInstrumentModel
    {
        /// <summary>
        /// The fixed aspects, width to height.
        /// </summary>
        private static readonly Dictionary<CropModeEnum, (double Width, double Height)> Ratios = new()
        {
            [CropModeEnum.Square] = (1, 1),
            [CropModeEnum.FourToThree] = (4, 3),
            [CropModeEnum.ThreeToTwo] = (3, 2),
            [CropModeEnum.SixteenToTen] = (16, 10),
            [CropModeEnum.SixteenToNine] = (16, 9),
        };

        private readonly IRenderManager _renderManager;
        private IImageComposer _composer;

        public CropImageModel(IImageComposerStorage composerStorage, IRenderManager renderManager)
        {
            _renderManager = renderManager;
            composerStorage.ComposerChanged += OnComposerChanged;
            composerStorage.CropChanged += ShowCrop;
            OnComposerChanged(composerStorage.CurrentImageComposer);
        }

        public event Action<bool> CropControlLoaded;

        public event Action ModifiedChanged;

        public event Action UpdateIsCropChanged;

        public CropMode CropMode { get; private set; } = new CropMode(CropModeEnum.Original, double.NaN, double.NaN);

        /// <summary>
        /// The crop frame, in the pixels of the image without its crop.
        /// </summary>
        public IntRect CropFrame { get; private set; }

        public FilterType FilterType => FilterType.Crop;

        public string EditId => null;

        public InstrumentBrushSettings BrushSettings => null;

        private IntRect WholeImage => _composer == null ? default : new IntRect(0, 0, _composer.GetImageSize().Width, _composer.GetImageSize().Height);

        /// <summary>
        /// Whether the frame leaves part of the image out.
        /// </summary>
        public bool IsCropChanged() => !CropFrame.Size.IsEmpty && CropFrame != WholeImage;

        /// <summary>
        /// Back to the original aspect and the uncropped image, as a step of its history.
        /// </summary>
        public void Reset()
        {
            SetCropMode(new CropMode(CropModeEnum.Original, double.NaN, double.NaN));
            ApplyCrop();
        }

        /// <summary>
        /// Done: the crop tool's rendering without the crop ends, and the frame becomes the
        /// image's crop as one step of its history, where it changes the crop.
        /// </summary>
        public void ApplyCrop()
        {
            IImageComposer composer = _composer;
            if (composer == null)
            {
                return;
            }

            composer.FinishGenerateDataWithoutCrop();
            ICropAdjustment oldCrop = composer.GetFinalCropDescription();
            ICropAdjustment newCrop = composer.GetFinalCropDescription();
            newCrop.CropRect = CropFrame == WholeImage ? default : CropFrame;
            if (newCrop.CropRect != oldCrop.CropRect)
            {
                composer.RecordCropApply((crop, _, _, _, _) => composer.SetCropDescription(crop), newCrop, oldCrop, null, null, null, 0, 0, 1, 1, false);
            }
        }

        /// <summary>
        /// The frame goes back to the image's crop.
        /// </summary>
        public void DiscardCrop()
        {
            ShowCrop();
        }

        // The crop has no mask, sun rays or adjustments to go to.
        public void PrepareModelForEditMask()
        {
        }

        public void NavigateToSunRays()
        {
        }

        public void NavigateToMask()
        {
        }

        public void NavigateToAdjustments(int previousFilterTabIndex, int filterTabIndex)
        {
        }

        public void SetEditModel(IEditModel editModel, ILayerModel layerModel)
        {
        }

        public IDescriptionInfo GetDescriptionInfo(FilterType filterType) => null;

        public void RaiseCropModeChangingEvent(CropMode cropMode)
        {
            SetCropMode(cropMode);
        }

        public void RaiseCropControlLoaded(bool isLoaded)
        {
            CropControlLoaded?.Invoke(isLoaded);
        }

        public void RaiseRotateCrop()
        {
            SetCropMode(new CropMode(CropMode.Mode, CropMode.RatioHeight, CropMode.RatioWidth));
        }

        /// <summary>
        /// A fixed aspect asked for without its ratio gets it; the frame follows the aspect.
        /// </summary>
        private void SetCropMode(CropMode cropMode)
        {
            if (double.IsNaN(cropMode.RatioWidth) && Ratios.TryGetValue(cropMode.Mode, out var ratio))
            {
                cropMode = new CropMode(cropMode.Mode, ratio.Width, ratio.Height);
            }

            CropMode = cropMode;
            EventContainer.EventInstance.EventAggregator.GetEvent<CropModeChangedEvent>().Publish(cropMode);
            if (cropMode.Mode == CropModeEnum.Original)
            {
                SetFrame(WholeImage);
            }
            else if (cropMode.Mode != CropModeEnum.Free && cropMode.RatioWidth > 0 && cropMode.RatioHeight > 0)
            {
                _composer?.GetAutoCropRect(_composer.BaseLayer?.Id, (float)cropMode.RatioWidth, (float)cropMode.RatioHeight, _composer.GetImageSize());
            }

            UpdateIsCropChanged?.Invoke();
        }

        private void SetFrame(IntRect frame)
        {
            CropFrame = frame;
            UpdateIsCropChanged?.Invoke();
        }

        private void OnComposerChanged(IImageComposer composer)
        {
            if (_composer != null)
            {
                _composer.AutoCropRectChanged -= SetFrame;
            }

            _composer = composer;
            if (composer != null)
            {
                composer.AutoCropRectChanged += SetFrame;
            }

            ShowCrop();
        }

        /// <summary>
        /// The view shows the image with its crop, at the crop's size, and the frame starts from
        /// the crop.
        /// </summary>
        private void ShowCrop()
        {
            IImageComposer composer = _composer;
            if (composer == null)
            {
                return;
            }

            ICropAdjustment crop = composer.GetFinalCropDescription();
            IntRect shown = crop.CropRect.Size.IsEmpty ? WholeImage : crop.CropRect;
            if (_renderManager.ImageStorage is { } view)
            {
                view.CropAdjustment = crop;
                view.SetImageSize(shown.Size);
            }

            SetFrame(shown);
        }
    }
}
