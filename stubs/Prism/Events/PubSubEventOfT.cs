// Stand-in for Prism's PubSubEvent<TPayload> (Prism.Events), written from the callers.
using System;

namespace Prism.Events;

/// <summary>
/// An event carrying a payload of type TPayload.
/// </summary>
public class PubSubEvent<TPayload> : EventBase
{
    public SubscriptionToken Subscribe(Action<TPayload> action)
    {
        return Subscribe(action, ThreadOption.PublisherThread, false, null);
    }

    public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption)
    {
        return Subscribe(action, threadOption, false, null);
    }

    public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive)
    {
        return Subscribe(action, threadOption, keepSubscriberReferenceAlive, null);
    }

    /// <summary>
    /// The subscriber is always held strongly, whatever keepSubscriberReferenceAlive says. A null
    /// filter accepts every payload.
    /// </summary>
    public virtual SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive, Predicate<TPayload> filter)
    {
        Func<object, bool> payloadFilter = null;
        if (filter != null)
        {
            payloadFilter = payload => filter((TPayload)payload);
        }
        return AddSubscription(action, payload => action((TPayload)payload), payloadFilter, threadOption);
    }

    public virtual void Publish(TPayload payload)
    {
        PublishPayload(payload);
    }

    public virtual void Unsubscribe(Action<TPayload> subscriber)
    {
        RemoveSubscription(subscriber);
    }

    public virtual bool Contains(Action<TPayload> subscriber)
    {
        return ContainsSubscription(subscriber);
    }
}
