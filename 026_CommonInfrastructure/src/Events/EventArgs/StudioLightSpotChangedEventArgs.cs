using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces;

namespace Common.Infrastructure.Events.EventArgs
{
    /// <summary>
    /// What happened to one light, and which side did it.
    /// </summary>
    public class StudioLightSpotChangedEventArgs
    {
        public IStudioLightSpot LightSpot { get; set; }

        public StudioLightSpotActions Action { get; set; }

        public StudioLightEventSenderTypes Sender { get; set; }
    }
}
