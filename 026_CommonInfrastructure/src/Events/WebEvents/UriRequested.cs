using Prism.Events;

namespace Common.Infrastructure.Events.WebEvents
{
    /// <summary>
    /// Published with the address a web page asked for when that address is one to open in the
    /// system's browser.
    /// </summary>
    public class UriRequested : PubSubEvent<string>
    {
    }
}
