using Common.Infrastructure.Events.EventArgs;
using Prism.Events;

namespace Common.Infrastructure.Events.StudioLightEvents
{
    /// <summary>
    /// A Prism event; its payload is StudioLightSpotChangedEventArgs, no members of its own.
    /// </summary>
    public class LightSpotChanged : PubSubEvent<StudioLightSpotChangedEventArgs>
    {
    }
}
