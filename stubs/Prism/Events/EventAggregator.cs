// Stand-in for Prism's EventAggregator (Prism.Events), written from the callers.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Prism.Events;

/// <summary>
/// Hands out one instance of each event type.
/// </summary>
public class EventAggregator : IEventAggregator
{
    private readonly Dictionary<Type, EventBase> _events = new();

    // Captured here, so the aggregator should be created on the UI thread.
    private readonly SynchronizationContext _synchronizationContext = SynchronizationContext.Current;

    public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
    {
        lock (_events)
        {
            if (!_events.TryGetValue(typeof(TEventType), out var existing))
            {
                existing = new TEventType
                {
                    SynchronizationContext = _synchronizationContext,
                };
                _events[typeof(TEventType)] = existing;
            }
            return (TEventType)existing;
        }
    }
}
