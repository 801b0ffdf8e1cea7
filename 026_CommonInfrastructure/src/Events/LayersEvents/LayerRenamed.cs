using Prism.Events;

namespace Common.Infrastructure.Events.LayersEvents
{
    /// <summary>
    /// A layer of the current image was renamed.
    /// </summary>
    public class LayerRenamed : PubSubEvent
    {
    }
}
