// Stand-in for Prism's event subscription (Prism.Events), written from the callers.
using System;

namespace Prism.Events;

/// <summary>
/// One subscriber of an event: the delegate it gave, how to call it with a payload, the filter
/// the payload must pass and the thread to call it on.
/// </summary>
internal sealed class EventSubscription
{
    public EventSubscription(Delegate action, Action<object> invoke, Func<object, bool> filter, ThreadOption threadOption, SubscriptionToken token)
    {
        Action = action;
        Invoke = invoke;
        Filter = filter;
        ThreadOption = threadOption;
        Token = token;
    }

    public Delegate Action { get; }

    public Action<object> Invoke { get; }

    public Func<object, bool> Filter { get; }

    public ThreadOption ThreadOption { get; }

    public SubscriptionToken Token { get; }
}
