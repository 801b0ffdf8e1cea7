using Prism.Events;

namespace Common.Infrastructure.Events.UIEvents
{
    /// <summary>
    /// Published when the user has signed out of their account.
    /// </summary>
    public class EvderiaAccountLogout : PubSubEvent
    {
    }
}
