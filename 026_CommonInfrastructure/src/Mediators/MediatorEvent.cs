using System;
using System.Collections.Generic;
using Common.Infrastructure.Interfaces;

namespace Common.Infrastructure.Mediators
{
    /// <summary>
    /// One event of an events group: Push hands the value to every handler subscribed at that
    /// moment, in the order they subscribed, on the pushing thread.
    /// </summary>
    public class MediatorEvent<T>
    {
        private readonly List<Action<T>> _handlers = new();

        public IEventSubscription Subscribe(Action<T> handler)
        {
            if (handler == null)
            {
                // Rejected here so that Push never has to check for a null handler.
                throw new ArgumentNullException(nameof(handler));
            }

            lock (_handlers)
            {
                _handlers.Add(handler);
            }

            return new Subscription(this, handler);
        }

        public void Push(T value)
        {
            Action<T>[] handlers;
            lock (_handlers)
            {
                // Handlers are copied under the lock and called outside it. A handler can
                // subscribe or dispose during Push without a deadlock or a changed-collection
                // error. A handler added during a push first runs on the next push.
                handlers = _handlers.ToArray();
            }

            foreach (Action<T> handler in handlers)
            {
                handler(value);
            }
        }

        private void Unsubscribe(Action<T> handler)
        {
            lock (_handlers)
            {
                // List.Remove drops only the first equal entry, so a handler subscribed twice
                // stays until both subscriptions are disposed.
                _handlers.Remove(handler);
            }
        }

        private sealed class Subscription : IEventSubscription
        {
            private MediatorEvent<T> _event;
            private readonly Action<T> _handler;

            public Subscription(MediatorEvent<T> mediatorEvent, Action<T> handler)
            {
                _event = mediatorEvent;
                _handler = handler;
            }

            public void Dispose()
            {
                _event?.Unsubscribe(_handler);
                // Clearing the reference makes a second Dispose do nothing and drops the
                // subscription's hold on the event.
                _event = null;
            }
        }
    }
}
