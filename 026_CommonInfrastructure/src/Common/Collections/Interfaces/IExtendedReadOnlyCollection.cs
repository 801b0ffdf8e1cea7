/*
 * Marks a read-only indexed list; it adds nothing to IReadOnlyList.
 */
using System.Collections.Generic;

namespace Common.Infrastructure.Common.Collections.Interfaces
{
    public interface IExtendedReadOnlyCollection<T> : IReadOnlyList<T>
    {
    }
}
