using System;
using Common.Core.Interfaces.Instruments;
using Common.Core.Models.Instruments.Settings;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.CropEvents;
using Common.Infrastructure.ImageProcessing.Layers;
using Common.Infrastructure.ImageProcessing.Layers.Edits;
using Common.Infrastructure.Interfaces.Filters;
using Common.Infrastructure.Logics;

namespace Common.Crop.Models
{
    /// <summary>
    /// The crop of the image being edited: the aspect asked for, which becomes the one in force
    /// (a rotation turns a ratio's width and height about), and the notices of the crop frame on
    /// the image (loaded, modified, changed). As the crop instrument's model it has no edit, mask
    /// or adjustments of its own.
    /// </summary>
    public class CropImageModel : IInstrumentModel
    {
        public event Action<bool> CropControlLoaded;

        public event Action ModifiedChanged;

        public event Action UpdateIsCropChanged;

        public CropMode CropMode { get; private set; } = new CropMode(CropModeEnum.Original, double.NaN, double.NaN);

        public FilterType FilterType => FilterType.Crop;

        public string EditId => null;

        public InstrumentBrushSettings BrushSettings => null;

        /// <summary>
        /// Whether an aspect other than the original's is asked for.
        /// </summary>
        public bool IsCropChanged() => CropMode.Mode != CropModeEnum.Original;

        /// <summary>
        /// Back to the original aspect.
        /// </summary>
        public void Reset()
        {
            SetCropMode(new CropMode(CropModeEnum.Original, double.NaN, double.NaN));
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

        private void SetCropMode(CropMode cropMode)
        {
            CropMode = cropMode;
            EventContainer.EventInstance.EventAggregator.GetEvent<CropModeChangedEvent>().Publish(cropMode);
            UpdateIsCropChanged?.Invoke();
        }
    }
}
