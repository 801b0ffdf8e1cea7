// Stand-in for Prism's SubscriptionToken (Prism.Events), written from the callers.
using System;

namespace Prism.Events;

/// <summary>
/// Identifies one subscription; disposing it unsubscribes.
/// </summary>
public class SubscriptionToken : IDisposable
{
    private Action<SubscriptionToken> _unsubscribeAction;

    public SubscriptionToken(Action<SubscriptionToken> unsubscribeAction)
    {
        _unsubscribeAction = unsubscribeAction;
    }

    public void Dispose()
    {
        var unsubscribeAction = _unsubscribeAction;
        _unsubscribeAction = null;
        unsubscribeAction?.Invoke(this);
    }
}
