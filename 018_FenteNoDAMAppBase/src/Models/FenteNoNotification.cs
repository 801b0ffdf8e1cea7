/*
 * Drives the app's toast notifications from persisted settings flags. On first launch it records
 * the launch time, sends a welcome toast and queues a deferred export toast for a computed
 * Saturday. On later calls it sends the export toast once that Saturday has arrived.
 * ShowWelcomeNotification and ShowSystemNotification keep each toast from being sent twice. A
 * RequestScheduler wraps a FenteNoNotificationRequest that shares the same toast manager, and
 * StartServerNotificationTimer restarts it to poll the server.
 */
using Common.Infrastructure.Logics.Loggers;
using Common.Core.Interfaces;
using Common.Web.Interfaces;
using Common.Web.Scheduling;
using FenteNo.DAM.Core.Settings;
using Common.Notifications;
using Common.Core.Helpers;

namespace FenteNo.DAM.AppBase.Models
{
    public class FenteNoNotification
    {
        private readonly INotificationManager _notificationManager;

        private readonly IDAMSettings _settings;

        private readonly RequestScheduler _requestScheduler;

        public FenteNoNotification(IPushNotificationApiHelper apiHelper, IDAMSettings settings)
        {
            _settings = settings;
            _notificationManager = new ToastNotificationManager(new NotificationFactory());
            var request = new FenteNoNotificationRequest(_notificationManager, apiHelper, settings);
            _requestScheduler = new RequestScheduler(request, -1);
        }

        public void SendSystemNotificationFirstLaunch()
        {
            // Runs only when the first-launch flag is set and the welcome toast has not gone out.
            // SendWelcomeNotification sets ShowWelcomeNotification, so a repeat call does nothing.
            if (_settings.IsFirstLaunch && !_settings.ShowWelcomeNotification)
            {
                // FirstLaunchDate is saved before the export date is derived from it, so later
                // SendNotification calls compute the same Saturday.
                _settings.FirstLaunchDate = DateTime.Now;
                var deferredExportNotificationData = GetNotificationDate(_settings.FirstLaunchDate);

                SendWelcomeNotification();
                SendDeferredExportNotification(deferredExportNotificationData);
            }
        }

        public void SendNotification()
        {
            // Until the welcome toast has been sent, this class has not set FirstLaunchDate, so
            // there is no export date to compare against.
            if (!_settings.ShowWelcomeNotification)
            {
                return;
            }

            var deferredExportNotificationData = GetNotificationDate(_settings.FirstLaunchDate);

            if (!_settings.ShowSystemNotification)
            {
                // Only the date parts are compared, so the toast is due from the start of the
                // computed Saturday regardless of the launch time of day.
                if (deferredExportNotificationData.Date <= DateTime.Now.Date)
                {
                    // The flag is set before the history is cleared and the toast sent, so a later
                    // call will not resend it.
                    _settings.ShowSystemNotification = true;
                    NotificationHelper.ClearNotificationHistory();
                    SendSystemNotification();
                }
            }
        }

        public void StartServerNotificationTimer()
        {
            _requestScheduler.Restart();
        }

        private void SendDeferredExportNotification(DateTime showNotificationData)
            => _notificationManager.SendDeferredExportNotification(showNotificationData);

        private void SendWelcomeNotification()
        {
            _notificationManager.SendWelcomeNotification();
            _settings.ShowWelcomeNotification = true;
        }

        private void SendSystemNotification() => _notificationManager.SendExportNotification();

        /// <summary>
        /// Gives the first Saturday on or after six days past launch, keeping the launch time of
        /// day. This is always 6 to 12 days later: a Monday launch gives Sunday, then 6 more days,
        /// which is 12. A Sunday launch lands on Saturday directly, which is 6.
        /// </summary>
        private static DateTime GetNotificationDate(DateTime firstLaunchDate)
            => GetNextWeekday(firstLaunchDate.AddDays(6), DayOfWeek.Saturday);

        private static DateTime GetNextWeekday(DateTime start, DayOfWeek day)
        {
            // Adding 7 before the modulo keeps the result between 0 and 6 when the target day
            // number is smaller. For example, Friday (5) to Saturday (6) is (6-5+7)%7 = 1. A start
            // already on the target day adds 0.
            var daysToAdd = ((int)day - (int)start.DayOfWeek + 7) % 7;
            return start.AddDays(daysToAdd);
        }
    }
}
