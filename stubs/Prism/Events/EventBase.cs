// Stand-in for Prism's EventBase (Prism.Events), written from the callers.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Prism.Events;

/// <summary>
/// Keeps an event's subscribers and delivers payloads to them. Subscribers are held by strong
/// references until they unsubscribe.
/// </summary>
public abstract class EventBase
{
    private readonly List<EventSubscription> _subscriptions = new();

    /// <summary>
    /// Where UIThread subscribers are called; set by the aggregator that created the event. When
    /// null they are called on the publishing thread.
    /// </summary>
    public SynchronizationContext SynchronizationContext { get; set; }

    public virtual void Unsubscribe(SubscriptionToken token)
    {
        lock (_subscriptions)
        {
            _subscriptions.RemoveAll(s => s.Token == token);
        }
    }

    public virtual bool Contains(SubscriptionToken token)
    {
        lock (_subscriptions)
        {
            return _subscriptions.Exists(s => s.Token == token);
        }
    }

    private protected SubscriptionToken AddSubscription(Delegate action, Action<object> invoke, Func<object, bool> filter, ThreadOption threadOption)
    {
        if (action == null)
        {
            throw new ArgumentNullException(nameof(action));
        }

        var token = new SubscriptionToken(Unsubscribe);
        lock (_subscriptions)
        {
            _subscriptions.Add(new EventSubscription(action, invoke, filter, threadOption, token));
        }
        return token;
    }

    /// <summary>
    /// Removes the first subscription made with the given delegate.
    /// </summary>
    private protected void RemoveSubscription(Delegate action)
    {
        lock (_subscriptions)
        {
            int index = _subscriptions.FindIndex(s => Equals(s.Action, action));
            if (index >= 0)
            {
                _subscriptions.RemoveAt(index);
            }
        }
    }

    private protected bool ContainsSubscription(Delegate action)
    {
        lock (_subscriptions)
        {
            return _subscriptions.Exists(s => Equals(s.Action, action));
        }
    }

    /// <summary>
    /// Calls every subscriber present when publishing starts whose filter accepts the payload.
    /// </summary>
    private protected void PublishPayload(object payload)
    {
        EventSubscription[] subscriptions;
        lock (_subscriptions)
        {
            subscriptions = _subscriptions.ToArray();
        }

        foreach (var subscription in subscriptions)
        {
            if (subscription.Filter != null && !subscription.Filter(payload))
            {
                continue;
            }

            var invoke = subscription.Invoke;
            switch (subscription.ThreadOption)
            {
                case ThreadOption.UIThread when SynchronizationContext != null:
                    SynchronizationContext.Post(_ => invoke(payload), null);
                    break;
                case ThreadOption.BackgroundThread:
                    Task.Run(() => invoke(payload));
                    break;
                default:
                    invoke(payload);
                    break;
            }
        }
    }
}
