using Common.Web.Helpers;
using Common.Web.Interfaces;
using Unity;

namespace Common.Web.Extensions
{
    public static class UnityContainerExtensions
    {
        /// <summary>
        /// The web's services: push notices, the store and the content server.
        /// </summary>
        public static void RegisterWeb(this IUnityContainer container)
        {
            container.RegisterSingleton<IPushNotificationApiHelper, PushNotificationApiHelper>();
            container.RegisterSingleton<IMSStoreHelper, MSStoreHelper>();
            container.RegisterSingleton<ISpecialWebHelper, SpecialWebHelper>();
        }
    }
}
