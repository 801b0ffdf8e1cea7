using Prism.Events;

namespace Common.Core.Events.DocumentEvents
{
    /// <summary>
    /// Published when the current layer's mask has been cleared.
    /// </summary>
    public class MaskCleared : PubSubEvent
    {
    }
}
