using System.Collections.Generic;

namespace Common.Web.DataModels.PushNotifications
{
    /// <summary>
    /// The server's notices and the time (a server timestamp) to ask again.
    /// </summary>
    public class PushNotificationResponse
    {
        public long Next { get; set; }

        public List<PushNotification> Result { get; set; } = new();
    }
}
