// Stand-in for Prism's PubSubEvent (Prism.Events), written from the callers.
using System;

namespace Prism.Events;

/// <summary>
/// An event without a payload.
/// </summary>
public class PubSubEvent : EventBase
{
    public SubscriptionToken Subscribe(Action action)
    {
        return Subscribe(action, ThreadOption.PublisherThread, false);
    }

    public SubscriptionToken Subscribe(Action action, ThreadOption threadOption)
    {
        return Subscribe(action, threadOption, false);
    }

    /// <summary>
    /// The subscriber is always held strongly, whatever keepSubscriberReferenceAlive says.
    /// </summary>
    public virtual SubscriptionToken Subscribe(Action action, ThreadOption threadOption, bool keepSubscriberReferenceAlive)
    {
        return AddSubscription(action, _ => action(), null, threadOption);
    }

    public virtual void Publish()
    {
        PublishPayload(null);
    }

    public virtual void Unsubscribe(Action subscriber)
    {
        RemoveSubscription(subscriber);
    }

    public virtual bool Contains(Action subscriber)
    {
        return ContainsSubscription(subscriber);
    }
}
