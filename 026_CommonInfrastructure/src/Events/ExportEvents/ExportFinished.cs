using Common.Infrastructure.Enums;
using Prism.Events;

namespace Common.Infrastructure.Events.ExportEvents
{
    /// <summary>
    /// Published with how an export ended.
    /// </summary>
    public class ExportFinished : PubSubEvent<ExportResultEnum>
    {
    }
}
