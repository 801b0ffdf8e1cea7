using Common.Core.Images.Base;
using Unity;

namespace Common.GLImageView.Extensions
{
    public static class UnityContainerExtensions
    {
        /// <summary>
        /// The single image view's services.
        /// </summary>
        public static void RegisterSIV(this IUnityContainer container)
        {
            container.RegisterSingleton<ISingleImageViewFactory, SingleImageViewFactory>();
        }
    }
}
