using Prism.Events;

namespace Common.Infrastructure.Events.LayersEvents
{
    /// <summary>
    /// A layer was added to the current image.
    /// </summary>
    public class LayerAdded : PubSubEvent
    {
    }
}
