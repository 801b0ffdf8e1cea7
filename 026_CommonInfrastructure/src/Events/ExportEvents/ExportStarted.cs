using Prism.Events;

namespace Common.Infrastructure.Events.ExportEvents
{
    /// <summary>
    /// Published when the export dialog starts its export.
    /// </summary>
    public class ExportStarted : PubSubEvent
    {
    }
}
