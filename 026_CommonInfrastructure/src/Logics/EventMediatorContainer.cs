using System;
using System.Collections.Concurrent;
using Common.Infrastructure.Interfaces;

namespace Common.Infrastructure.Logics
{
    /// <summary>
    /// Holds one instance of each events group, made on first request, so that every part that
    /// asks for a group pushes to and subscribes on the same events.
    /// </summary>
    public class EventMediatorContainer : IEventMediatorContainer
    {
        private readonly ConcurrentDictionary<Type, object> _groups = new();

        public T GetEvents<T>() where T : class, new()
        {
            return (T)_groups.GetOrAdd(typeof(T), _ => new T());
        }
    }
}
