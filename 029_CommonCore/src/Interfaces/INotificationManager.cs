/*
 * Sends notifications now or scheduled for a show date; one deferred form takes its own title and
 * text.
 */
using System;

namespace Common.Core.Interfaces
{
    public interface INotificationManager
    {
        void SendWelcomeNotification();
        void SendExportNotification();
        void SendDeferredExportNotification(DateTime showDate);
        void SendDeferredNotification(string title, string text, DateTime showDate);
    }
}
