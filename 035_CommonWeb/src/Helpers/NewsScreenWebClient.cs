using Common.Web.Interfaces;

namespace Common.Web.Helpers
{
    /// <summary>
    /// Stands in for the news server's client: it reaches no server.
    /// </summary>
    public class NewsScreenWebClient : INewsScreenWebClient
    {
    }
}
