using System;

namespace Common.Infrastructure.Interfaces
{
    /// <summary>
    /// A handler's place on a mediator event; disposing it takes the handler off.
    /// </summary>
    public interface IEventSubscription : IDisposable
    {
    }
}
