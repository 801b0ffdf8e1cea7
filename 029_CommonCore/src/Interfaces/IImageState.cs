using Common.Core.DataModels;

namespace Common.Core.Interfaces
{
    public interface IImageState
    {
        void SetImageLoadState(ImageLoadState state);
    }
}
