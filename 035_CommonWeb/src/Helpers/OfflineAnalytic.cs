using Common.Web.Interfaces;

namespace Common.Web.Helpers
{
    /// <summary>
    /// Stands in for the offline usage analytics: like the analytics client, it sends nothing.
    /// </summary>
    public class OfflineAnalytic : IOfflineAnalytic
    {
    }
}
