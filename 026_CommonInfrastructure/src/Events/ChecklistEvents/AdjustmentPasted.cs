using Prism.Events;

namespace Common.Infrastructure.Events.ChecklistEvents
{
    /// <summary>
    /// Published when copied adjustments are pasted onto an image.
    /// </summary>
    public class AdjustmentPasted : PubSubEvent
    {
    }
}
