using Prism.Events;

namespace Common.Core.Events.DocumentEvents
{
    /// <summary>
    /// Published when the mask of the image's current edit has changed.
    /// </summary>
    public class MaskChanged : PubSubEvent
    {
    }
}
