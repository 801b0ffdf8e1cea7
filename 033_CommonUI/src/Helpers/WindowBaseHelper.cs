/*
 * SetWindow has to be called first, since the cloaking, placement and message members all read the
 * window it stores. Once the window's native source exists, its messages pass through WndProc,
 * which raises ArgumentsReceived or brings the window forward. Accent colour changes are relayed
 * from SystemParameters. GetPlacement and SetPlacement round-trip the bounds and state through one
 * semicolon-joined settings string.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Native.Helpers;
using Common.Settings;

namespace Common.UI.Helpers
{
    /// <summary>
    /// Native services of the main window: cloaking while it is drawn, its saved placement, the
    /// display's colour profile, the system accent colour and the messages another start of the
    /// program sends it.
    /// </summary>
    public class WindowBaseHelper : IWindowHelper
    {
        private const int DWMWA_CLOAK = 13;
        private Window _window;

        public event Action<IReadOnlyCollection<string>> ArgumentsReceived;

        public event EventHandler<Color> SystemAccentColorChanged;

        public void SetWindow(Window window)
        {
            _window = window;
            // The hook can only be added once the HwndSource exists, hence SourceInitialized; if
            // FromHwnd gives null no hook is added.
            _window.SourceInitialized += (_, _) => HwndSource.FromHwnd(Handle)?.AddHook(WndProc);
            SystemParameters.StaticPropertyChanged += (_, e) =>
            {
                // Only WindowGlassColor changes are relayed, with the colour read from
                // SystemParameters at that moment.
                if (e.PropertyName == nameof(SystemParameters.WindowGlassColor))
                {
                    SystemAccentColorChanged?.Invoke(this, SystemParameters.WindowGlassColor);
                }
            };
        }

        public void SetWindowCloaked(bool enable)
        {
            int value = enable ? 1 : 0;
            DwmSetWindowAttribute(Handle, DWMWA_CLOAK, ref value, sizeof(int));
        }

        /// <summary>
        /// False when the display uses the "virtual device" colour profile, which the renderer
        /// cannot use.
        /// </summary>
        public bool IsAcceptableDeviceProfile()
        {
            // A zero window gives the device context of the whole screen; finally releases it
            // whatever GetICMProfile returns.
            IntPtr deviceContext = GetDC(IntPtr.Zero);
            try
            {
                // 260 matches MAX_PATH; length goes by reference so GetICMProfile can report the
                // size it used or needs.
                uint length = 260;
                var profile = new StringBuilder((int)length);
                // A profile that cannot be read is accepted; otherwise a file name containing
                // "virtual" in any case, e.g. "Virtual Device.icm", gives false.
                return !GetICMProfile(deviceContext, ref length, profile)
                    || !Path.GetFileName(profile.ToString()).Contains("virtual", StringComparison.OrdinalIgnoreCase);
            }
            finally
            {
                ReleaseDC(IntPtr.Zero, deviceContext);
            }
        }

        /// <summary>
        /// Restores the placement saved when the window last closed.
        /// </summary>
        public void SetPlacement()
        {
            // A missing setting or any field count other than five leaves the window where it is.
            string[] values = CommonSettings.Instance.MainWindowPlacement?.Split(';');
            if (values?.Length != 5)
            {
                return;
            }

            // Invariant culture matches GetPlacement, so "1280.5" parses the same under any
            // locale.
            _window.Left = double.Parse(values[0], CultureInfo.InvariantCulture);
            _window.Top = double.Parse(values[1], CultureInfo.InvariantCulture);
            _window.Width = double.Parse(values[2], CultureInfo.InvariantCulture);
            _window.Height = double.Parse(values[3], CultureInfo.InvariantCulture);
            // The state is stored by name, e.g. "Maximized", as string.Join writes the enum.
            _window.WindowState = Enum.Parse<WindowState>(values[4]);
        }

        /// <summary>
        /// Saves the window's normal bounds and state.
        /// </summary>
        public void GetPlacement()
        {
            // RestoreBounds holds the normal-state bounds even while maximized, so the window
            // later restores to its old size.
            Rect bounds = _window.RestoreBounds;
            // Minimized is stored as Normal so the next start does not open minimized.
            WindowState state = _window.WindowState == WindowState.Minimized ? WindowState.Normal : _window.WindowState;
            // Example result: "100;50;1280;720;Maximized".
            CommonSettings.Instance.MainWindowPlacement = string.Join(";",
                bounds.Left.ToString(CultureInfo.InvariantCulture), bounds.Top.ToString(CultureInfo.InvariantCulture),
                bounds.Width.ToString(CultureInfo.InvariantCulture), bounds.Height.ToString(CultureInfo.InvariantCulture), state);
        }

        /// <summary>
        /// EnsureHandle creates the native window if needed, so members using Handle work before
        /// the window is shown.
        /// </summary>
        private IntPtr Handle => new WindowInteropHelper(_window).EnsureHandle();

        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == PostNativeMethods.WM_COPYDATA)
            {
                ArgumentsReceived?.Invoke(PostNativeMethods.ReadDataMessage(lParam));
                handled = true;
            }
            else if (msg == PostNativeMethods.ActivateWindowMessage)
            {
                // Activate leaves WindowState unchanged, so a minimized window is restored first.
                if (_window.WindowState == WindowState.Minimized)
                {
                    _window.WindowState = WindowState.Normal;
                }

                _window.Activate();
                handled = true;
            }

            // Zero is returned for every message; only handled decides whether WPF goes on
            // processing it.
            return IntPtr.Zero;
        }

        [DllImport("dwmapi.dll")]
        private static extern int DwmSetWindowAttribute(IntPtr hwnd, int attribute, ref int value, int size);

        [DllImport("user32.dll")]
        private static extern IntPtr GetDC(IntPtr hwnd);

        [DllImport("user32.dll")]
        private static extern int ReleaseDC(IntPtr hwnd, IntPtr hdc);

        [DllImport("gdi32.dll", CharSet = CharSet.Unicode)]
        private static extern bool GetICMProfile(IntPtr hdc, ref uint length, StringBuilder fileName);
    }
}
