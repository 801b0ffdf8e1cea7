using Prism.Events;

namespace Common.Infrastructure.Events.LayersEvents
{
    /// <summary>
    /// A layer of the current image changed its place in the stack.
    /// </summary>
    public class LayerMoved : PubSubEvent
    {
    }
}
