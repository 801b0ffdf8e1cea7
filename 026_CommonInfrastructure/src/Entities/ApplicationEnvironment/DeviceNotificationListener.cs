/*
 * Hooks a WPF window's Win32 message stream and logs when a device arrives and when a device
 * removal completes, ignoring every other message.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using Common.Infrastructure.Logics.Loggers;

namespace Common.Infrastructure.Entities.ApplicationEnvironment
{
    /// <summary>
    /// Watches a window's messages for devices (cameras, card readers, drives) being attached or
    /// removed, and logs each change.
    /// </summary>
    public class DeviceNotificationListener
    {
        /// <summary>
        /// Win32 message and event codes; the wParam of WM_DEVICECHANGE carries the event kind.
        /// </summary>
        private const int WM_DEVICECHANGE = 0x0219;
        private const int DBT_DEVICEARRIVAL = 0x8000;
        private const int DBT_DEVICEREMOVECOMPLETE = 0x8004;

        public void StartListen(Window window)
        {
            // EnsureHandle creates the handle if the window has not been shown yet, so listening
            // can start before Show; each call adds one more hook.
            HwndSource.FromHwnd(new WindowInteropHelper(window).EnsureHandle())?.AddHook(WndProc);
        }

        private static IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == WM_DEVICECHANGE)
            {
                int change = wParam.ToInt32();
                if (change == DBT_DEVICEARRIVAL)
                {
                    Log.Info("A device was attached.");
                }
                else if (change == DBT_DEVICEREMOVECOMPLETE)
                {
                    Log.Info("A device was removed.");
                }
            }

            // Returns zero and leaves handled false, so the message still reaches the window's
            // other handlers.
            return IntPtr.Zero;
        }
    }
}
