// Stand-in for Prism's IEventAggregator (Prism.Events), written from the callers.
namespace Prism.Events;

public interface IEventAggregator
{
    TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
}
