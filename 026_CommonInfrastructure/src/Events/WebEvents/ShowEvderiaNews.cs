using Prism.Events;

namespace Common.Infrastructure.Events.WebEvents
{
    /// <summary>
    /// Published with the program's launch number to show the news for it.
    /// </summary>
    public class ShowEvderiaNews : PubSubEvent<int>
    {
    }
}
