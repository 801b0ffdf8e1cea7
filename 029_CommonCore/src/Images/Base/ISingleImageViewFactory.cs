using Common.Core.Interfaces.ImageView;

namespace Common.Core.Images.Base
{
    /// <summary>
    /// Gives the image view shown by the single-image and picker modules.
    /// </summary>
    public interface ISingleImageViewFactory
    {
        IImageView GetSingleImageView();
    }
}
