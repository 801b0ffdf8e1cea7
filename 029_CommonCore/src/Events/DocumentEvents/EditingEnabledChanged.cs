using Prism.Events;

namespace Common.Core.Events.DocumentEvents
{
    /// <summary>
    /// Published with whether the current image can be edited now.
    /// </summary>
    public class EditingEnabledChanged : PubSubEvent<bool>
    {
    }
}
