/*
 * Runs startup and shutdown for a WPF application whose concrete subclass supplies the container,
 * paths, main window, mutex name, splash screen and crash-report link. OnStartup walks a fixed
 * sequence: crash handlers and logging, a single-instance check through a named mutex, building
 * the Unity container, privacy and update gates, the splash screen and cache cleanup, then
 * InitApplicationAsync, which creates, initializes and shows the main window. Values such as
 * LastSessionExitCode and LastLaunchAppVersion are kept in CommonSettings and compared across
 * sessions. OnExit, the mutex exit handler and the dispatcher crash handler release what startup
 * acquired.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Versioning;
using System.Security;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Common.Core.Containers;
using Common.Core.Containers.Models;
using Common.Files.Helpers;
using Common.ImageProcessing.Primitives;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Common.CrashLogging;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Common.ProcessHelper;
using Common.Infrastructure.DataModels.Dialogs;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Enums.Dialogs;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Dialogs;
using Common.Infrastructure.Interfaces.Loggers;
using Common.Infrastructure.Interfaces.Plugin;
using Common.Infrastructure.Logics.Loggers;
using Common.Infrastructure.Mediators;
using Common.Localizer;
using Common.Localizer.Helpers;
using Common.Localizer.Interfaces;
using Common.MVVM.Helper;
using Common.Native.Helpers;
using Common.Plugin;
using Common.Settings;
using Common.Settings.Application;
using Common.Settings.Trace;
using Common.Settings.Trace.DataModels;
using Common.UI.Helpers;
using Common.Web.Helpers.Hardware;
using Common.WebBrowser.Helpers;
using Prism.Events;
using FenteNo.DAM.AppBase.Interfaces;
using FenteNo.DAM.Core.Containers;
using FenteNo.DAM.Core.Logics;
using FenteNo.DAM.Core.Settings;
using FenteNo.DAM.Infrastructure.Common;
using FenteNo.DAM.Infrastructure.Interfaces;
using Unity;
using DAMSettingsProvider = FenteNo.DAM.Core.Settings.SettingsProvider;
using Window = System.Windows.Window;

namespace FenteNo.DAM.AppBase.Models;

/// <summary>
/// Abstract wpf application class.
/// </summary>
public abstract class ApplicationBase : Application
{
    /// <summary>
    /// Shown in a warning box when any step of OnStartup throws, before the exception is rethrown.
    /// </summary>
    private const string ErrorMessage = "Something went wrong, and the app couldn’t start. Please restart and try again. If the issue continues, contact support at support@photoeditor.example";
    /// <summary>
    /// Exit code used when this launch hands its arguments to a running instance and quits.
    /// </summary>
    private const int SuccessExitCode = 0;

    private readonly AppInitializerModel _appInitializerModel;
    private readonly Version _appVersion = Assembly.GetEntryAssembly()?.GetName().Version ?? new Version(0, 0, 0, 0);
    private readonly string _applicationName;
    /// <summary>
    /// Decides whether corrupted-state handlers are installed and how many memory dumps remain.
    /// OnCorruptedStateException counts dumps against it.
    /// </summary>
    private readonly CseHandlingConfig _cseHandlingConfig = new();
    /// <summary>
    /// Assigned in IsAppCanBeLoaded and read later by CanContinueAppInit, so IsAppCanBeLoaded must
    /// run first.
    /// </summary>
    private Common.Infrastructure.Interfaces.Dialogs.IDialogCreator _dialogCreator;
    private readonly HardwareHelper _hardwareHelper;
    private readonly DateTime _appStartUtc = DateTime.UtcNow;
    private readonly PluginHelper _pluginHelper = new();
    /// <summary>
    /// Stays null unless TryInitMutex runs, which happens only outside plugin mode when multiple
    /// instances are not allowed. ReleaseMutex therefore uses null-conditional calls.
    /// </summary>
    private Mutex _mutex;

    /// <summary>
    /// Always false. It is passed into every injection context that CreateInjectionModelContext
    /// builds.
    /// </summary>
    protected static bool IsCustDev => false;
    protected WindowBaseHelper WindowHelper { get; } = new();

    public ApplicationBase()
    {
        _applicationName = ResourceAssembly.GetName().Name;
        _hardwareHelper = new HardwareHelper();
        // GetSentryLink is called from this base constructor, so an override runs before the
        // derived constructor body and cannot rely on fields that body sets. Sentry is ready
        // before OnStartup begins.
        InitSentryLogger(_applicationName);
        SetSentryUserName(_hardwareHelper);
        _appInitializerModel = new AppInitializerModel();
    }

    protected abstract IUnityContainer GetUnityContainer(InjectionModelContext context);

    protected abstract DAMPathsProvider GetPathsProvider(string applicationName);

    protected abstract MainWindowBase CreateMainWindow();

    protected abstract string GetMutexName();

    protected abstract ApplicationIDEnum GetApplicationID();

    protected abstract string GetSentryLink();

    protected abstract Task ShowSplashWindowAsync(bool startupSoundEnabled);

    protected abstract void OnMainWindowShown();

    protected abstract void CloseSplashScreen(bool isMainWindowShowed = false);

    /// <summary>
    /// Called on wpf Application.OnStartup
    /// </summary>
    /// <param name="sender">Startup event sender</param>
    /// <param name="args">Startup event arguments</param>
    protected virtual async void OnStartup(object sender, StartupEventArgs args)
    {
        try
        {
            // Corrupted-state handlers are installed when the config enables them or the command
            // line contains -cse-reporting. Dumps stay enabled only while the remaining dump count
            // is above zero.
            if (_cseHandlingConfig.IsHandlingEnabled || (args?.Args?.Contains("-cse-reporting") ?? false))
            {
                Kernel32ExceptionHelper.AddHandler(OnCorruptedStateException);
                Kernel32ExceptionHelper.IsMemoryDumpEnabled = _cseHandlingConfig.DumpRemainingCount > 0;
            }

            LogSettings.Initialize();
            IPerformanceLogger logger = LoggersFactory.CreatePerformanceLogger();
            logger.WriteLogStart("ApplicationLaunch", true);

            // 1. Check already running processes.
            _pluginHelper.Init();
            // Set to true below when the previous non-plugin session left LastSessionExitCode
            // nonzero, meaning it never reached OnMainWindowClosing, which writes 0.
            var isFirstRunAfterUpdate = false;
            var isPluginMode = _pluginHelper.IsPluginMode;
            var pathsProvider = GetPathsProvider(_applicationName);
            var argsProvider = new ArgumentsProvider();
            var debugSettings = new DebugSettingsProvider(pathsProvider);
            // A command-line switch can regenerate the default debug settings before they are read
            // below.
            if (argsProvider.CheckCreateDefaultDebugSettings())
            {
                debugSettings.CreateDefaultSettings();
            }

            // Launches in plugin mode skip the single-instance check entirely.
            if (!isPluginMode)
            {
                GlobalSettings globalSettings = debugSettings.GetSettings().GlobalSettings;
                if (!globalSettings.AllowMultipleInstances)
                {
                    if (argsProvider.CheckEnsureSingleInstance())
                    {
                        ProcessHelper.KillPreviousInstances();
                    }

                    // If another process already holds the named mutex, this launch forwards its
                    // arguments to it and shuts down with SuccessExitCode.
                    if (!TryInitMutex())
                    {
                        NotifyPreviousInstance(argsProvider.Args);
                        // Exit.
                        return;
                    }
                }
            }

            // 2. ApplicationModel initialization.
            InjectionModelContext injectionModelContext = CreateInjectionModelContext(Dispatcher, pathsProvider, debugSettings, argsProvider, _pluginHelper, LogSettings.IsProfilePerformance);
            // The container is handed to IOContainer right away, because InitTranslator and later
            // steps resolve services through IOContainer.Instance.
            IUnityContainer unityContainer = GetUnityContainer(injectionModelContext);

            IOContainer.Init(unityContainer);
            InitTranslator(pathsProvider);
            if (!_pluginHelper.IsPluginMode)
            {
                if (CommonSettings.Instance.LastSessionExitCode != 0)
                {
                    isFirstRunAfterUpdate = true;
                }

                // Marked -1 for the whole session. OnMainWindowClosing writes 0, so a run that
                // ends without closing the main window is read as nonzero on the next launch.
                CommonSettings.Instance.LastSessionExitCode = -1;
            }

            IApplicationInfo appInfo = unityContainer.Resolve<IApplicationInfo>();
            IDAMSettings dAMSettings = unityContainer.Resolve<IDAMSettings>();
            IInstallerSettings installerSettings = unityContainer.Resolve<IInstallerSettings>();
            dAMSettings.Load();

            // Chinese builds turn analytics off and mark privacy accepted without asking. Store
            // builds ask through the privacy dialog, and any result other than Apply shuts the app
            // down.
            if (appInfo.IsChineseVersion && !dAMSettings.IsPrivacyAllowed)
            {
                installerSettings.IsAnalyticsDisabled = true;
                dAMSettings.IsPrivacyAllowed = true;
            }
            else if (appInfo.IsWindowsStore && !dAMSettings.IsPrivacyAllowed)
            {
                var result = await IOContainer.Instance.Resolve<IPrivacyDialog>().ShowPrivacyDialog();

                if (result.Result == DialogResult.Apply)
                {
                    installerSettings.IsAnalyticsDisabled = !result.IsAnalyticsAllowed;
                    dAMSettings.IsPrivacyAllowed = result.IsPrivacyAllowed;
                }
                else
                {
                    Shutdown();
                    return;
                }
            }

            // IsAppCanBeLoaded returns false when the Windows update dialog was shown, which ends
            // startup here.
            if (!IsAppCanBeLoaded())
            {
                Shutdown();
                return;
            }

            // 3. Debug mode.
            UIHelper.InitDebugTraceListener();

            var custDev = unityContainer.Resolve<ICustDev>();
            // A negative answer from ICustDev ends startup before the splash screen or any window
            // appears.
            if (!custDev.CanRunApp())
            {
                Shutdown();
                return;
            }

            // 4. Events.
            unityContainer.RegisterInstance<IHardwareHelper>(_hardwareHelper);
            var applicationEvents = unityContainer.Resolve<FenteNoNotification>();

            // 5. Command Line.
            if (argsProvider.IsShutdownNeeded())
            {
                // When the command line asks for shutdown, settings are loaded, one notification
                // is sent and the app exits before the splash screen appears.
                DAMSettingsProvider.DAMSettings.Load();
                applicationEvents.SendNotification();
                Shutdown();
                return;
            }

            // 6. Others.
            await ShowSplashWindowAsync(dAMSettings.StartupSoundEnabled).KeepContext();
            // CleanMiplCache compares against the version stored by the previous launch, so it
            // must run before SaveLastLaunchAppVersion at the end of OnStartup.
            CleanMiplCache(pathsProvider);
            // Remove TEMP Mipl Cache
            FileOperationsHelper.DeleteAllFilesByExtensions(Path.GetTempPath(), pathsProvider.MiplCacheFileExtensions);
            // SentryLogger.CaptureMessage is passed to the initializer for reporting. The
            // resulting state version is copied into appInfo only when appInfo also implements
            // IApplicationSetInfo.
            _appInitializerModel.InitMipl(pathsProvider, GetApplicationID(), SentryLogger.CaptureMessage);
            if (appInfo is IApplicationSetInfo applicationInfo)
            {
                applicationInfo.SetMiplStateVersion(_appInitializerModel.GetMiplStateVersion());
            }

            DAMSettingsProvider.DAMSettings.Load();
            // After a session that did not close its main window, the stored document and node
            // selection are cleared and the view mode falls back to Grid.
            if (isFirstRunAfterUpdate)
            {
                DAMSettingsProvider.DAMSettings.SelectedDocumentGuid = string.Empty;
                DAMSettingsProvider.DAMSettings.SelectedNodeId = string.Empty;
                DAMSettingsProvider.DAMSettings.SelectedViewMode = ViewModesEnum.Grid;
            }

            // Remove unused gpu usage flag
            var modelRunConfig = DAMSettingsProvider.DAMSettings.UseGraphicCard ? ModelRunConfig.Gpu : ModelRunConfig.Cpu;
            // Only the CPU configuration is applied explicitly. When UseGraphicCard is true,
            // nothing is set here.
            if (modelRunConfig != ModelRunConfig.Gpu)
            {
                AppInitializerModel.SetMLRunConfig(modelRunConfig);
            }

            // Full-resolution rendering is the inverse of the IsUseLowResolution setting.
            AppInitializerModel.SetRenderConfig(new Common.ImageProcessing.Primitives.RenderConfig(!DAMSettingsProvider.DAMSettings.IsUseLowResolution));
            // Wait application initialization.
            Task initApplicationTask = InitApplicationAsync(unityContainer, _hardwareHelper);
            // Application first launch event.
            if (!isPluginMode)
            {
                // InitApplicationAsync runs synchronously up to its first await before handing
                // back the task. This notification therefore goes out after the main window has
                // been created, while its initialization may still be pending.
                applicationEvents.SendSystemNotificationFirstLaunch();
            }

            // The elapsed time of the whole initialization task is logged under the name
            // InitApplication.
            await logger.LogExecutionTimeAsync(initApplicationTask, "InitApplication").FreeContext();

            // Send started server event
            if (!appInfo.IsChineseVersion)
            {
                applicationEvents.StartServerNotificationTimer();
            }

            Log.Info((_applicationName ?? "Application") + " started.");
            // The ML models folder is deleted on a background task. SaveLastLaunchAppVersion runs
            // last, so a startup that throws earlier leaves the old version stored, and the cache
            // is cleaned again on the next launch.
            RemoveMLModelsFiles(pathsProvider);
            SaveLastLaunchAppVersion();
        }
        catch (Exception exception)
        {
            Log.Fatal(exception);
            MessageBox.Show(ErrorMessage, "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
            // Rethrowing after the message box leaves the failure unhandled instead of continuing
            // with a half-started app.
            throw;
        }
    }

    private async Task InitApplicationAsync(IUnityContainer unityContainer, IHardwareHelper hardwareHelper)
    {
        // Both handlers are attached only once startup reaches this point. Failures before this go
        // through the catch in OnStartup.
        Dispatcher.UnhandledException += OnDispatcherUnhandledException;

        TaskScheduler.UnobservedTaskException += OnUnobservedTaskException;

        Init(unityContainer);
        CommandMediatorContainer.Instance.RegisterMediatorContainer(new DAMCommandMediatorContainer());
        // Exit, from the File menu or its shortcut, closes the main window, which ends the program.
        CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().FilesCommands.Close.ActionExecute = () => MainWindow?.Close();

        var applicationInfo = unityContainer.Resolve<IApplicationInfo>();
        InitWebBrowserEngine(hardwareHelper, applicationInfo);

        // Menus open to the right of their parent, whatever the system's handedness setting.
        DisableSystemProperty_LeftMenuDropAlignment();

        MainWindowBase window = CreateMainWindow();
        // MainWindow is set before the device-profile check, so the File Close command and
        // OnDispatcherUnhandledException can reach it from here on.
        MainWindow = window;
        window.Uncloaking += OnMainWindowShown;
        window.Closing += OnMainWindowClosing;
        // If the color profile is rejected, the splash screen closes and the app shuts down before
        // the window is initialized.
        if (!CanContinueAppInit(window))
        {
            CloseSplashScreen();
            Shutdown();
            return;
        }

        await window.InitializeAsync(unityContainer).KeepContext();

        IPluginManager pluginManager = unityContainer.Resolve<IPluginManager>();
        // In silent plugin mode the window is never shown. The splash screen closes when the
        // plugin export finishes, instead of when the window uncloaks.
        if (_pluginHelper.IsPluginMode && _pluginHelper.IsSilentMode)
        {
            _pluginHelper.ExecutedPluginExport += OnExecutedPluginExport;
        }
        else
        {
            window.Show();
            unityContainer.Resolve<IUpdateDialog>().ShowInBackgroundMode(TimeSpan.FromSeconds(3));
            CheckPluginsUpdate(pluginManager);
        }

        // Runs in every mode, including silent plugin mode.
        UninstallLightroomExternalEditor(pluginManager);
    }

    /// <summary>
    /// Uninstall external editor plugin from Lightroom
    /// </summary>
    /// <param name="pluginManager">Plugin manager</param>
    private void UninstallLightroomExternalEditor(IPluginManager pluginManager)
    {
        // Runs on the thread pool. It acts only when this is not the first launch and
        // CommonSettings reports the first run after an update.
        Task.Run(() =>
        {
            // If executed for the first time then it means installer has executed it
            if (!DAMSettingsProvider.DAMSettings.IsFirstLaunch && CommonSettings.Instance.IsFirstRunAfterUpdate)
            {
                pluginManager.UninstallLightroomExternalEditor();
            }
        });
    }

    private void OnExecutedPluginExport()
    {
        if (_pluginHelper.IsPluginMode && _pluginHelper.IsSilentMode)
        {
            CloseSplashScreen();
        }
    }

    /// <summary>
    /// Uses the same condition as UninstallLightroomExternalEditor, but runs on the calling thread
    /// and only when the window is shown.
    /// </summary>
    private static void CheckPluginsUpdate(IPluginManager pluginManager)
    {
        // If executed for the first time then it means installer has executed it
        if (!DAMSettingsProvider.DAMSettings.IsFirstLaunch && CommonSettings.Instance.IsFirstRunAfterUpdate)
        {
            pluginManager.CheckPluginsUpdate();
        }
    }

    private static void InitTranslator(IDAMPathsProvider pathsProvider)
    {
        IApplicationInfo applicationInfo = IOContainer.Instance.Resolve<IApplicationInfo>();
        // Translations are read from the app settings folder under the application name from
        // IApplicationInfo, so IOContainer must already hold the container.
        Translator.InitTranslateConverter(new TranslationHelper(pathsProvider.GetAppSettingsFolder(), applicationInfo.AppName), new ResourceHelper());
    }

    private void InitSentryLogger(string appName)
    {
        SentryLogger.Initialize(GetSentryLink(), appName, "release_");
    }

    private static void SetSentryUserName(IHardwareHelper hardwareHelper)
    {
        // Reports are tagged with the hardware ID from the helper built in the constructor.
        SentryLogger.SetUserName(hardwareHelper.GetUserHID());
    }

    /// <summary>
    /// Attached to Exit only when this process created the named mutex.
    /// </summary>
    protected void CloseMutexHandler(object sender, EventArgs e)
    {
        ReleaseMutex();
    }

    [SecurityCritical]
    private void OnUnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
    {
        if (e.Exception != null)
        {
            // Each inner exception of the aggregate is logged separately as an error. The event is
            // not marked observed here.
            foreach (Exception exception in e.Exception.InnerExceptions)
            {
                Log.Error(exception);
            }
        }
    }

    [SecurityCritical]
    private void OnDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
    {
        // The exception is captured and logged before any step that could throw.
        SentryLogger.CaptureUnhandledException(e.Exception);
        Log.Fatal(e.Exception);
        try
        {
            // Saving the blacklist hash is best effort. Any exception is swallowed so that the
            // mutex release below still happens.
            DAMContainer? damContainer = (MainWindow?.DataContext as IMainWindowViewModelBase)?.Container;
            if (damContainer != null)
            {
                damContainer.BlackListManager?.SaveHash();
            }
        }
        catch { }

        // Releasing the mutex here lets a later launch pass the single-instance check, even while
        // this process is still running.
        ReleaseMutex();
    }

    private bool TryInitMutex()
    {
        // fastStartAllowed is true only when this call created the named mutex and took initial
        // ownership of it.
        _mutex = new Mutex(true, GetMutexName(), out var fastStartAllowed);
        if (fastStartAllowed)
        {
            Exit += CloseMutexHandler;
        }

        return fastStartAllowed;
    }

    private void OnCorruptedStateException(ICorruptedStateException exception)
    {
        // We can afford to dump only a limited number of times.
        if (!_cseHandlingConfig.DumpIncrement())
        {
            exception.MemoryDump = null;
        }

        // Re-evaluated after each exception, so dumps stop once the remaining count reaches zero.
        Kernel32ExceptionHelper.IsMemoryDumpEnabled = _cseHandlingConfig.DumpRemainingCount > 0;
        SentryLogger.CaptureCoreClrException(exception);
        Log.Fatal(exception.AsThrowable());
    }

    /// <summary>
    /// Release the mutex.
    /// </summary>
    private void ReleaseMutex()
    {
        try
        {
            // Dispose sits in the finally so it runs even if Close throws.
            _mutex?.Close();
        }
        finally
        {
            _mutex?.Dispose();
        }
    }

    private void OnMainWindowShown(object sender, EventArgs e)
    {
        // The derived hook runs first, then the splash screen closes with isMainWindowShowed set
        // to true.
        OnMainWindowShown();
        // Close splash screen after main window is shown 
        CloseSplashScreen(true);
    }

    protected void OnExit(object sender, ExitEventArgs e)
    {
        // Browser shutdown is marshalled onto the UI thread. Sentry is disposed last so the
        // earlier teardown steps can still report.
        Dispatcher?.Invoke(ShutdownWebBrowserEngine);
        _appInitializerModel.MiplTearDown();
        SentryLogger.Dispose();
    }

    private void OnMainWindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
    {
        // Only non-plugin sessions record a clean close, matching the -1 that OnStartup writes
        // only outside plugin mode.
        if (_pluginHelper?.IsPluginMode == false)
        {
            CommonSettings.Instance.LastSessionExitCode = 0;
        }
    }

    private static void Init(IUnityContainer unityContainer)
    {
        // Sets global storages that other code reads. IAppSettings must already be registered in
        // the container.
        AppStorages.LoaderApp = new LoaderApp();
        AppStorages.AppSettings = unityContainer.Resolve<IAppSettings>();
    }

    /// <summary>
    /// Makes menus drop to the right of their parent even when the Windows handedness setting
    /// would open them to the left, by clearing SystemParameters' cached MenuDropAlignment.
    /// </summary>
    private static void DisableSystemProperty_LeftMenuDropAlignment()
    {
        try
        {
            // Reflection clears the private static cache behind
            // SystemParameters.MenuDropAlignment. If the field is missing, the null-conditional
            // call does nothing, and any exception is ignored.
            if (SystemParameters.MenuDropAlignment)
            {
                typeof(SystemParameters)
                    .GetField("_menuDropAlignment", BindingFlags.NonPublic | BindingFlags.Static)
                    ?.SetValue(null, false);
            }
        }
        catch
        {
            // ignored
        }
    }

    private static void InitWebBrowserEngine(IHardwareHelper hardwareHelper, IApplicationInfo applicationInfo)
    {
        try
        {
            // The user agent combines the product name, the full version and the user hardware ID
            // with a fixed postfix. A failure only logs a warning, and startup continues.
            var productName = applicationInfo.AppName;
            var productVersion = applicationInfo.AppVersionFull;
            var hid = hardwareHelper.GetUserHID();
            var mobileUserAgentPostfix = "Mozilla/5.0 (iPhone; CPU iPhone OS 13_2_3 like Mac OS X) AppleWebKit/605.1.15 (KHTML, like Gecko) Version/13.0.3 Mobile/15E148 Safari/604.1";
            BrowserHelper.InitWebBrowserEngine($"Aperty ({productName}, {productVersion}, Win; {hid}) {mobileUserAgentPostfix}");
        }
        catch (Exception exception)
        {
            Log.Warning(exception);
        }
    }

    private void ShutdownWebBrowserEngine()
    {
        BrowserHelper.ShutdownWebBrowserEngine();
    }

    /// <summary>
    /// Create general application injection context.
    /// </summary>
    /// <returns>Application injection context.</returns>
    /// <param name="pathsProvider">Path provider.</param>
    /// <param name="debugSettings">Debug settings provider.</param>
    /// <param name="argsProvider">Args provider.</param>
    private InjectionModelContext CreateInjectionModelContext(Dispatcher dispatcher, DAMPathsProvider pathsProvider,
        DebugSettingsProvider debugSettings, ArgumentsProvider argsProvider, IPluginHelper pluginHelper, bool isProfilePerformance)
    {
        // Each call creates a new EventAggregator and dispatcher wrapper. The window helper and
        // IsCustDev come from this instance.
        return new InjectionModelContext(new ApplicationDispatcher(dispatcher),
            new EventAggregator(),
            WindowHelper, pathsProvider, debugSettings, argsProvider, pluginHelper, isProfilePerformance, IsCustDev);
    }

    /// <summary>
    /// Pass command line arguments to the already running instance.
    /// </summary>
    /// <param name="arguments">IReadOnlyCollection of command line arguments.</param>
    private void NotifyPreviousInstance(IReadOnlyCollection<string> arguments)
    {
        // The arguments go to the main window handle of every matching process other than this
        // one.
        foreach (nint processHandle in ProcessHelper.GetSWPhotoEditorAiProcessesExceptCurrent()
                     .Select(x => x.MainWindowHandle))
        {
            PostNativeMethods.SendDataMessage(processHandle, arguments);
        }

        // Eсли перезапускаем приложение после обновления то запрос активации главного окна невелирует настройку AllowMultipleInstances
        PostNativeMethods.PostActivateWindowMessage();
        // Sentry is disposed before the shutdown with SuccessExitCode.
        SentryLogger.Dispose();
        Shutdown(SuccessExitCode);
    }

    private bool IsAppCanBeLoaded()
    {
        _dialogCreator = IOContainer.Instance.Resolve<IDialogCreator>();
        // TryShowDialog returning true means the update dialog was shown, and startup must stop.
        return !_dialogCreator.UpdateWindowsDialog.TryShowDialog();
    }

    private bool CanContinueAppInit(MainWindowBase window)
    {
        if (!window.IsAcceptableDeviceProfile())
        {
            var messageBoxInfo = new MessageBoxInfo("Can’t launch with ‘virtual device’ Color Management profile".Translate(),
                "Please change to ‘default’ profile in 'Control Panel → Color Management → Advanced → Windows Color System Defaults → Device profile'".Translate(), CustomMessageBoxButton.Ok);
            // The dialog result is tested as flags. Any result with the Ok bit set stops startup,
            // and any other result lets it continue.
            if ((_dialogCreator.CustomMessageBox.ShowDialog(messageBoxInfo) & DialogResult.Ok) != 0)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Remove ML models from appdata
    /// </summary>
    private void RemoveMLModelsFiles(DAMPathsProvider pathsProvider)
    {
        var mlFolderPath = pathsProvider.GetMLModelsFolderPath();
        // The path is read on the calling thread. Deletion runs on the thread pool, and a failure
        // is only logged as a warning.
        Task.Run(() =>
        {
            if (Directory.Exists(mlFolderPath))
            {
                try
                {
                    Directory.Delete(mlFolderPath, true);
                }
                catch (Exception e)
                {
                    Log.Warning("Error while removing ML models from " + mlFolderPath, e);
                }
            }
        });
    }

    private void CleanMiplCache(DAMPathsProvider pathsProvider)
    {
        // Remove Mipl Cache after app update
        // Override old cached data if we open the app after update
        Version.TryParse(CommonSettings.Instance.LastLaunchAppVersion, out var lastLaunchAppVersion);
        if (_appVersion != lastLaunchAppVersion)
        {
            _appInitializerModel.CleanCache(pathsProvider);
        }
    }

    /// <summary>
    /// Save last launch app version
    /// </summary>
    private void SaveLastLaunchAppVersion()
    {
        // Stored through Version.ToString, which CleanMiplCache parses back with Version.TryParse
        // on the next launch.
        CommonSettings.Instance.LastLaunchAppVersion = _appVersion.ToString();
    }
}
