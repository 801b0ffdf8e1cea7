using Prism.Events;

namespace Common.Infrastructure.Events.UIEvents
{
    /// <summary>
    /// Published to start the onboarding tour again.
    /// </summary>
    public class ShowOnboarding : PubSubEvent
    {
    }
}
