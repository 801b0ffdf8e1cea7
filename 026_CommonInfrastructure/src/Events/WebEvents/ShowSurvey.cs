using Prism.Events;

namespace Common.Infrastructure.Events.WebEvents
{
    /// <summary>
    /// Published to show the survey.
    /// </summary>
    public class ShowSurvey : PubSubEvent
    {
    }
}
