using Prism.Events;

namespace Common.Infrastructure.Events
{
    /// <summary>
    /// Published with whether masking can be used on the current image.
    /// </summary>
    public class MaskingAvailabilityChangedEvent : PubSubEvent<bool>
    {
    }
}
