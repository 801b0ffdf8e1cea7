using Common.Infrastructure.DataModels;
using Prism.Events;

namespace Common.Infrastructure.Events.UIEvents
{
    /// <summary>
    /// Carries a ProgressInfo; HideProgress, with no payload, ends the progress.
    /// </summary>
    public class ShowProgress : PubSubEvent<ProgressInfo>
    {
    }
}
