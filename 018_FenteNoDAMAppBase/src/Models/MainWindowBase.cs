/*
 * Base main window that stays cloaked while it is set up and reveals itself after its first
 * render. The constructor binds the view model as DataContext, hands the window to the helper and
 * wires the lifecycle events. On SourceInitialized it cloaks, starts device notifications and
 * applies either centered fixed-size first-launch settings or the helper's placement. On
 * ContentRendered it uncloaks, raises Uncloaking, then shows and activates. Closing calls
 * GetPlacement on the helper, and Closed publishes CloseAppEvent and shuts the application down.
 */
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Entities.ApplicationEnvironment;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Logics.Loggers;
using Common.Native.Helpers;
using Common.UI.Helpers;
using System.ComponentModel;
using System.Windows;
using Unity;
using FenteNo.DAM.AppBase.Interfaces;
using System.Windows.Media;
using FenteNo.DAM.Core.Settings;

namespace FenteNo.DAM.AppBase.Models
{
    public abstract class MainWindowBase : Window
    {
        private readonly IWindowHelper _windowBaseHelper;

        private readonly IMainWindowViewModelBase _viewModel;

        public event EventHandler? Uncloaking;

        protected MainWindowBase(IMainWindowViewModelBase viewModel, WindowBaseHelper windowHelper)
        {
            _windowBaseHelper = windowHelper;
            // The helper receives the window before any handler is wired, since every lifecycle
            // handler below calls into it.
            windowHelper.SetWindow(this);

            _viewModel = viewModel;
            DataContext = viewModel;

            SourceInitialized += OnSourceInitialized;
            ContentRendered += OnContentRendered;
            Closed += OnWindowClosed;
            windowHelper.SystemAccentColorChanged += OnSystemAccentColorChanged;
        }

        private void OnContentRendered(object? sender, EventArgs e)
        {
            // Queued at Render priority rather than run inline. Uncloaking subscribers run after
            // the window is uncloaked and before Show and Activate.
            Dispatcher.BeginInvoke(() =>
            {
                _windowBaseHelper.SetWindowCloaked(false);
                Uncloaking?.Invoke(this, EventArgs.Empty);
                Show();
                Activate();
            }, System.Windows.Threading.DispatcherPriority.Render);
        }

        /// <summary>
        /// Empty by default; derived windows override it to react to accent color changes reported
        /// by the helper.
        /// </summary>
        protected virtual void OnSystemAccentColorChanged(object? sender, Color color)
        {

        }

        public bool IsAcceptableDeviceProfile()
        {
            return _windowBaseHelper.IsAcceptableDeviceProfile();
        }

        public Task InitializeAsync(IUnityContainer unityContainer)
        {
            return _viewModel.InitializeAsync(unityContainer);
        }

        public void OnWindowClosed(object? sender, EventArgs e)
        {
            // Listeners get CloseAppEvent before Shutdown(0) ends the application; the
            // null-conditional skips shutdown when no Application.Current exists.
            EventContainer.EventInstance.EventAggregator.GetEvent<Common.Infrastructure.Events.CloseAppEvent>().Publish();
            Application.Current?.Shutdown(0);
        }

        private void OnSourceInitialized(object? sender, EventArgs e)
        {
            // Cloaking starts as soon as the native window exists, so the sizing and placement
            // below happen before OnContentRendered uncloaks it.
            _windowBaseHelper.SetWindowCloaked(enable: true);
            IOContainer.Instance.Resolve<DeviceNotificationListener>().StartListen(this);
            // First launch returns early, so SetPlacement is skipped and the manual, resizable
            // settings are not applied.
            if (SettingsProvider.DAMSettings.IsFirstLaunch)
            {
                SetFirstLaunchWindowSettings();
                return;
            }

            WindowStartupLocation = System.Windows.WindowStartupLocation.Manual;
            ResizeMode = ResizeMode.CanResize;
            SizeToContent = System.Windows.SizeToContent.Manual;

            _windowBaseHelper.SetPlacement();
        }

        protected virtual void SetFirstLaunchWindowSettings()
        {
            WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            ResizeMode = ResizeMode.NoResize;
            SizeToContent = System.Windows.SizeToContent.WidthAndHeight;
            CenterWindowOnScreen();
        }

        protected void CenterWindowOnScreen()
        {
            var screenWidth = SystemParameters.PrimaryScreenWidth;
            var screenHeight = SystemParameters.PrimaryScreenHeight;
            // Centers on the primary screen using the window's own Width and Height. For example,
            // a 1920×1080 screen with an 800×600 window gives Left 560 and Top 240.
            Left = (screenWidth / 2) - (Width / 2);
            Top = (screenHeight / 2) - (Height / 2);
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            // GetPlacement runs after base.OnClosing without checking e.Cancel, so it runs even
            // when closing is cancelled.
            _windowBaseHelper.GetPlacement();
        }
        protected void Minimize_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        protected void Maximize_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // A window in the first-launch NoResize mode cannot be maximized. Otherwise the window
            // toggles between Maximized and Normal.
            if (ResizeMode == ResizeMode.NoResize)
            {
                return;
            }

            WindowState = WindowState == WindowState.Maximized ? WindowState.Normal : WindowState.Maximized;
        }
    }
}
