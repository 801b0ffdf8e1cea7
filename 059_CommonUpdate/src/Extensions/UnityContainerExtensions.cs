// Registers the stand-in for the update check (024's UpdateDialog): no update server is reached.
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
