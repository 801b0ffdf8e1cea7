// Stand-in for the usage-analytics service: no analytics server is reached from this build.
using Common.Infrastructure.Logics.Loggers;
using Common.Infrastructure.Logics.Special;

namespace Common.Web.Helpers
{
    /// <summary>
    /// Reports usage events. The analytics server is not reached: an event is only written to the
    /// program's log.
    /// </summary>
    public static class Analytics
    {
        public static void Send(AnalyticsEventsEnum analyticsEvent, string value = null)
        {
            Log.Info(() => value == null ? $"Analytics: {analyticsEvent}" : $"Analytics: {analyticsEvent} {value}");
        }
    }
}
