/*
 * Fetches push notices for a launch number; PushNotificationApiHelper answers null, so callers
 * must handle a null response.
 */
using System.Threading.Tasks;
using Common.Web.DataModels.PushNotifications;

namespace Common.Web.Interfaces
{
    public interface IPushNotificationApiHelper
    {
        Task<PushNotificationResponse> GetNotificationDataAsync(int launchNumber);
    }
}
