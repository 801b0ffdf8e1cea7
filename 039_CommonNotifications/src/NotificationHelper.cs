using System.Diagnostics;

namespace Common.Notifications
{
    public static class NotificationHelper
    {
        /// <summary>
        /// The identifier the program's notifications are shown under.
        /// </summary>
        public static string AppId => Process.GetCurrentProcess().ProcessName;

        /// <summary>
        /// Removes the program's earlier notifications from the action centre.
        /// </summary>
        public static void ClearNotificationHistory()
        {
            Windows.UI.Notifications.ToastNotificationManager.History.Clear(AppId);
        }
    }
}
