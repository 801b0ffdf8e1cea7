using Prism.Events;

namespace Common.Infrastructure.Events.ChecklistEvents
{
    /// <summary>
    /// Published when an export has ended.
    /// </summary>
    public class ImageExported : PubSubEvent
    {
    }
}
