using Prism.Events;

namespace Common.Infrastructure.Events.LicenseEvents
{
    /// <summary>
    /// Published when the licence's trial state has changed.
    /// </summary>
    public class TrialChanged : PubSubEvent
    {
    }
}
