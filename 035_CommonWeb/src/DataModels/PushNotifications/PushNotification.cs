namespace Common.Web.DataModels.PushNotifications
{
    /// <summary>
    /// One notice from the server, shown between its Start and End (server timestamps).
    /// </summary>
    public class PushNotification
    {
        public string Title { get; set; }

        public string Text { get; set; }

        public long Start { get; set; }

        public long End { get; set; }
    }
}
