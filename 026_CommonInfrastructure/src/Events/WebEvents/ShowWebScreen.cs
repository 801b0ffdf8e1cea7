using Common.Infrastructure.Enums;
using Prism.Events;

namespace Common.Infrastructure.Events.WebEvents
{
    /// <summary>
    /// Published with the web screen to show over the program.
    /// </summary>
    public class ShowWebScreen : PubSubEvent<WebScreenType>
    {
    }
}
