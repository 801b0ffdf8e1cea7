// Stand-in for the push notice server's client: this build reaches no notice server, so it
// answers that there is nothing to show, and the scheduler falls back to its own interval.
using System.Threading.Tasks;
using Common.Web.DataModels.PushNotifications;
using Common.Web.Interfaces;

namespace Common.Web.Helpers
{
    public class PushNotificationApiHelper : IPushNotificationApiHelper
    {
        public Task<PushNotificationResponse> GetNotificationDataAsync(int launchNumber)
        {
            return Task.FromResult<PushNotificationResponse>(null);
        }
    }
}
