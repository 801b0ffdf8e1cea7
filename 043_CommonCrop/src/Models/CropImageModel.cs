using System;
using Common.Infrastructure.Events.CropEvents;
using Common.Infrastructure.Logics;

namespace Common.Crop.Models
{
    /// <summary>
    /// The crop of the image being edited: the aspect asked for, which becomes the one in force
    /// (a rotation turns a ratio's width and height about), and the notices of the crop frame on
    /// the image (loaded, modified, changed).
    /// </summary>
    public class CropImageModel
    {
        public event Action<bool> CropControlLoaded;

        public event Action ModifiedChanged;

        public event Action UpdateIsCropChanged;

        public CropMode CropMode { get; private set; } = new CropMode(CropModeEnum.Original, double.NaN, double.NaN);

        public void RaiseCropModeChangingEvent(CropMode cropMode)
        {
            SetCropMode(cropMode);
        }

        public void RaiseRotateCrop()
        {
            SetCropMode(new CropMode(CropMode.Mode, CropMode.RatioHeight, CropMode.RatioWidth));
        }

        private void SetCropMode(CropMode cropMode)
        {
            CropMode = cropMode;
            EventContainer.EventInstance.EventAggregator.GetEvent<CropModeChangedEvent>().Publish(cropMode);
        }
    }
}
