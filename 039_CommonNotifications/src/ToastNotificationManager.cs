/*
 * Shows the program's notifications through a Windows toast notifier registered under the process
 * name. Each title and text is translated and turned into toast XML by the injected factory, then
 * either shown at once or added to the notifier's schedule for a later date.
 */
using System;
using Common.Core.Interfaces;
using Common.Localizer.Helpers;
using Windows.UI.Notifications;

namespace Common.Notifications
{
    /// <summary>
    /// Shows the program's notifications as system toasts, at once or scheduled for a date.
    /// </summary>
    public class ToastNotificationManager : INotificationManager
    {
        private readonly NotificationFactory _factory;

        public ToastNotificationManager(NotificationFactory factory)
        {
            _factory = factory;
        }

        public void SendWelcomeNotification()
        {
            Show("Welcome to <AppName>".Translate(), "Open a photo to start editing.".Translate());
        }

        public void SendExportNotification()
        {
            Show("Your edits are waiting".Translate(), "Export your photos to share them.".Translate());
        }

        public void SendDeferredExportNotification(DateTime showDate)
        {
            SendDeferredNotification("Your edits are waiting".Translate(), "Export your photos to share them.".Translate(), showDate);
        }

        /// <summary>
        /// A date already past shows the notification at once.
        /// </summary>
        public void SendDeferredNotification(string title, string text, DateTime showDate)
        {
            // The comparison uses local time, so showDate is read as local; a date equal to now
            // also counts as past.
            if (showDate <= DateTime.Now)
            {
                Show(title, text);
                return;
            }

            CreateNotifier().AddToSchedule(new ScheduledToastNotification(_factory.CreateContent(title, text), showDate));
        }

        private void Show(string title, string text)
        {
            CreateNotifier().Show(new ToastNotification(_factory.CreateContent(title, text)));
        }

        private static ToastNotifier CreateNotifier()
        {
            // A new notifier is made for each call, always under NotificationHelper.AppId, the
            // same identifier whose history ClearNotificationHistory clears.
            return Windows.UI.Notifications.ToastNotificationManager.CreateToastNotifier(NotificationHelper.AppId);
        }
    }
}
