/*
 * One polling step for the server notification scheduler. Each GetNextIntervalAsync fetches push
 * notification data for the current launch number and schedules a deferred toast for every entry
 * that has not yet ended. It then returns the wait until the next poll, taken from the server's
 * Next time. If the fetch throws or yields null, nothing is scheduled and the 300-second default
 * is returned.
 */
using Common.Web.Interfaces;
using Common.Web.Interfaces.Common;
using Common.Web.DataModels.PushNotifications;
using Common.Core.Helpers;
using Common.Infrastructure.Common.Web;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics.Loggers;
using Common.Core.Interfaces;
using FenteNo.DAM.Core.Settings;

namespace FenteNo.DAM.AppBase.Models
{
    public class FenteNoNotificationRequest : ISchedulingRequest
    {
        private readonly INotificationManager _notificationManager;

        private readonly IPushNotificationApiHelper _apiHelper;

        private readonly IDAMSettings _settings;

        private readonly Seconds _defaultInterval = new (300);

        public FenteNoNotificationRequest(INotificationManager notificationManager, IPushNotificationApiHelper apiHelper, IDAMSettings settings)
        {
            _notificationManager = notificationManager;
            _apiHelper = apiHelper;
            _settings = settings;
        }

        public async Task<Seconds> GetNextIntervalAsync()
        {
            var data = await GetNotificationDataAsync();
            return data != null ? GetNextInterval(data) : _defaultInterval;
        }

        private Seconds GetNextInterval(PushNotificationResponse data)
        {
            // Timestamps are handled as seconds: their differences from now go to AddSeconds and
            // Seconds.
            var now = DateTimeHelper.GetTimeStamp();
            // Next is absolute, and subtracting now turns it into a delay. For example, Next = now
            // + 600 gives a 600-second interval.
            var notificationInterval = data.Next - now;
            // WhereNotNull drops null entries from Result before they are used.
            foreach (var notification in data.Result.WhereNotNull())
            {
                var notificationStart = notification.Start - now;
                // Server times become local DateTime values by adding their offset from now to
                // DateTime.Now. For example, Start = now + 3600 yields a toast time one hour
                // ahead.
                var notificationDateTime = DateTime.Now.AddSeconds(notificationStart);
                var notificationEnd = DateTime.Now.AddSeconds(notification.End - now);
                // Entries that have already ended are skipped, while an entry whose start has
                // passed but whose end has not is still scheduled, using its past start time.
                if (notificationEnd > DateTime.Now)
                {
                    _notificationManager.SendDeferredNotification(notification.Title, notification.Text, notificationDateTime);
                }
            }

            return new Seconds(notificationInterval);
        }

        private async Task<PushNotificationResponse?> GetNotificationDataAsync()
        {
            // Stays null when the API call throws, which sends GetNextIntervalAsync to the default
            // interval.
            PushNotificationResponse? data = null;
            try
            {
                data = await _apiHelper.GetNotificationDataAsync(_settings.LaunchNumber);
            }
            catch (Exception ex)
            {
                Log.Warning(ex);
            }

            return data;
        }
    }
}
