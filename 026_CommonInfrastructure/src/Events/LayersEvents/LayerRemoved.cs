using Prism.Events;

namespace Common.Infrastructure.Events.LayersEvents
{
    /// <summary>
    /// A layer was removed from the current image.
    /// </summary>
    public class LayerRemoved : PubSubEvent
    {
    }
}
