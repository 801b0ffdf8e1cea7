using Common.Core.DataModels;

namespace Common.Core.Interfaces
{
    public interface IImageStorage
    {
        ImageInfo ImageInfo { get; }
        IImageState ImageState { get; }
        void SetImageInfo(ImageInfo imageInfo);

        /// <summary>
        /// The crop that the view shows the image with.
        /// </summary>
        Common.ImageProcessing.Primitives.ICropAdjustment CropAdjustment { get; set; }

        /// <summary>
        /// Takes the image's current size (after a crop or a turn).
        /// </summary>
        void SetImageSize(Common.ImageProcessing.Primitives.IntSize imageSize)
        {
            if (ImageInfo != null)
            {
                ImageInfo.CurrentImageSize = imageSize;
            }
        }
    }
}
