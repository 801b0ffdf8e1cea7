/*
 * Exposes a read-only collection of argument strings to its consumers.
 */
using System.Collections.Generic;

namespace Common.Infrastructure.Interfaces
{
    public interface IArgumentsProvider
    {
        IReadOnlyCollection<string> Args { get; }
    }
}
