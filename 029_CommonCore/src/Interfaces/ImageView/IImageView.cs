/*
 * A view that exposes its image view model to callers.
 */
namespace Common.Core.Interfaces.ImageView
{
    public interface IImageView
    {
        IImageViewModel ViewModel { get; }
    }
}
