using Prism.Events;

namespace Common.Infrastructure.Events.UIEvents
{
    /// <summary>
    /// Published with whether grid lines are to be shown over the image (while a geometry slider
    /// is dragged).
    /// </summary>
    public class ShowGridLines : PubSubEvent<bool>
    {
    }
}
