// Stand-in for the usage-analytics service: no analytics server is reached from this build.
using System.Threading.Tasks;
using Common.Infrastructure.Logics.Loggers;
using Common.Infrastructure.Logics.Special;

namespace Common.Web.Helpers
{
    /// <summary>
    /// Reports usage events. The analytics server is not reached: an event is only written to the
    /// program's log, and no server ever confirms one.
    /// </summary>
    public static class Analytics
    {
        public static void Send(AnalyticsEventsEnum analyticsEvent, object value = null)
        {
            Log.Info(() => value == null ? $"Analytics: {analyticsEvent}" : $"Analytics: {analyticsEvent} {value}");
        }

        /// <summary>
        /// Reports the event and answers whether the server took it: with no server, it never
        /// does.
        /// </summary>
        public static Task<bool> SendAsync(AnalyticsEventsEnum analyticsEvent, object value = null)
        {
            Send(analyticsEvent, value);
            return Task.FromResult(false);
        }
    }
}
