using Common.Core.DataModels;

namespace Common.Core.Interfaces
{
    public interface IImageStorage
    {
        ImageInfo ImageInfo { get; }
        IImageState ImageState { get; }
        void SetImageInfo(ImageInfo imageInfo);
    }
}
