using Common.Infrastructure.Interfaces.Dialogs;
using FenteNo.UI.Dialogs;
using Unity;

namespace Common.Update.Extensions
{
    public static class UnityContainerExtensions
    {
        /// <summary>
        /// The update check and its dialog.
        /// </summary>
        public static void RegisterUpdate(this IUnityContainer container)
        {
            container.RegisterSingleton<IUpdateDialog, UpdateDialog>();
        }
    }
}
