using Prism.Events;

namespace Common.UI.Events.KeyDownEvents
{
    /// <summary>
    /// Published with true when Space is pressed and false when it is released.
    /// </summary>
    public class SpaceKeyEvent : PubSubEvent<bool>
    {
    }
}
