using Common.Core.Images.Base;
using Common.Core.Interfaces;
using Common.GLImageView.Models;
using Unity;

namespace Common.GLImageView.Extensions
{
    public static class UnityContainerExtensions
    {
        /// <summary>
        /// The single image view's services and its state, which the render manager holds.
        /// </summary>
        public static void RegisterSIV(this IUnityContainer container)
        {
            container.RegisterSingleton<IImageStorage, ImageViewState>();
            container.RegisterSingleton<ISingleImageViewFactory, SingleImageViewFactory>();
        }
    }
}
