using Common.Infrastructure.ApplicationEnvironment;
using Prism.Events;
using Unity;

namespace Common.Infrastructure.Logics
{
    /// <summary>
    /// Reaches the program's event aggregator, the one its container holds, from code that has no
    /// container.
    /// </summary>
    public class EventContainer
    {
        public static EventContainer EventInstance { get; } = new();

        public IEventAggregator EventAggregator => IOContainer.Instance.Resolve<IEventAggregator>();
    }
}
