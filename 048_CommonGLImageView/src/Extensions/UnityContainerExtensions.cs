using Common.Core.Images.Base;
using Common.Core.Interfaces;
using Common.GLImageView.Models;
using Unity;

namespace Common.GLImageView.Extensions
{
    public static class UnityContainerExtensions
    {
        /// <summary>
        /// The single image view's services, its state, which the render manager holds, and the
        /// crop tool's model, which the crop panel and the crop screen share.
        /// </summary>
        public static void RegisterSIV(this IUnityContainer container)
        {
            container.RegisterSingleton<IImageStorage, ImageViewState>();
            container.RegisterSingleton<Common.Crop.Models.CropImageModel>();
            container.RegisterSingleton<ISingleImageViewFactory, SingleImageViewFactory>();
        }
    }
}
