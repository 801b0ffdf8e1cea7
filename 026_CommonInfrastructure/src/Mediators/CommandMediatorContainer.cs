using System;
using System.Collections.Generic;

namespace Common.Infrastructure.Mediators
{
    /// <summary>
    /// The process-wide registry of command mediator containers. The application registers its
    /// containers at startup; view models then look one up by any type it implements, such as
    /// ICommonCommandMediatorContainer or a concrete container class.
    /// </summary>
    public sealed class CommandMediatorContainer
    {
        private readonly List<object> _containers = new List<object>();
        private readonly object _sync = new object();

        private CommandMediatorContainer()
        {
        }

        public static CommandMediatorContainer Instance { get; } = new CommandMediatorContainer();

        public void RegisterMediatorContainer(object mediatorContainer)
        {
            if (mediatorContainer == null)
            {
                throw new ArgumentNullException(nameof(mediatorContainer));
            }

            lock (_sync)
            {
                _containers.Add(mediatorContainer);
            }
        }

        /// <summary>
        /// Returns the most recently registered container of type T, or null when none is.
        /// </summary>
        public T GetMediator<T>() where T : class
        {
            lock (_sync)
            {
                for (int i = _containers.Count - 1; i >= 0; i--)
                {
                    if (_containers[i] is T mediator)
                    {
                        return mediator;
                    }
                }
            }

            return null;
        }
    }
}
