using Prism.Events;

namespace Common.Infrastructure.Events.ChecklistEvents
{
    /// <summary>
    /// Published when the edited image is handed back to Photoshop.
    /// </summary>
    public class ExportedToPsPlugin : PubSubEvent
    {
    }
}
