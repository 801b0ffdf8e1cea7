using Prism.Events;

namespace Common.Infrastructure.Events.ExportEvents
{
    /// <summary>
    /// Published to open the top toolbar's export menu.
    /// </summary>
    public class OpenExportMenu : PubSubEvent
    {
    }
}
