using System;
using System.Threading.Tasks;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces;
using Common.Settings.Application;
using FenteNo.DAM.AppBase.Models;
using FenteNo.DAM.Gallery.Collections;
using FenteNo.DAM.Gallery.Models;
using FenteNo.DAM.Gallery.Storages;
using FenteNo.DAM.Infrastructure.Common;
using FenteNo.DAM.Infrastructure.Interfaces.Gallery;
using TalleLin.Core.Providers;
using TalleLin.UI.Extensions;
using Unity;

namespace Aperty
{
    /// <summary>
    /// The editor's application: its paths, container and main window.
    /// </summary>
    public class App : ApplicationBase
    {
        public App()
        {
            // The dialogs' shared look, which their screens take as static resources.
            Resources.MergedDictionaries.Add(new System.Windows.ResourceDictionary
            {
                Source = new Uri("pack://application:,,,/Aperty.Parts;component/053_SWPhotoEditorStyles/src/Styles/DialogStyles.xaml"),
            });
            Startup += OnStartup;
            Exit += OnExit;
        }

        [STAThread]
        public static void Main()
        {
            new App().Run();
        }

        protected override IUnityContainer GetUnityContainer(InjectionModelContext context)
        {
            var container = new UnityContainer();
            new DAMInjectionModel(context, container).InitIOC();
            container.RegisterInstance<IAppSettings>(new AppSettings(new Uri("pack://application:,,,/Aperty;component/Resources/Aperty.png")));

            // The gallery's shared collections of tiles: its tiles are WPF view models, so they are
            // registered here, on the program's WPF side, not in the DAM injection model.
            container.RegisterSingleton<MultiselectedImagesCollection>();
            container.RegisterSingleton<GalleryImagesCollection>();
            container.RegisterSingleton<ISelectedGalleryImageModelGetter, SelectedGalleryImageModelStorage>();

            // The engine, the web, the update check, the core, the interface and the single image
            // view, as part 005 fills the container.
            container.RegisterAllTypes(context);

            return container;
        }

        protected override DAMPathsProvider GetPathsProvider(string applicationName) => new L5PathsProvider(applicationName);

        protected override MainWindowBase CreateMainWindow() => new MainWindow(new MainWindowViewModel(), WindowHelper);

        protected override string GetMutexName() => "Aperty.SingleInstance";

        protected override ApplicationIDEnum GetApplicationID() => ApplicationIDEnum.L7;

        protected override string GetSentryLink() => AppContext.GetData("Aperty.SentryLink") as string ?? string.Empty;

        /// <summary>
        /// The program has no splash window: starting goes straight on to the main window.
        /// </summary>
        protected override Task ShowSplashWindowAsync(bool startupSoundEnabled) => Task.CompletedTask;

        protected override void OnMainWindowShown()
        {
        }

        protected override void CloseSplashScreen(bool isMainWindowShowed = false)
        {
        }
    }
}
