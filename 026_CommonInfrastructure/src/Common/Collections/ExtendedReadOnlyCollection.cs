using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Common.Infrastructure.Common.Collections.Interfaces;

namespace Common.Infrastructure.Common.Collections
{
    /// <summary>
    /// A fixed list of items that can be read but not changed.
    /// </summary>
    public class ExtendedReadOnlyCollection<T> : ReadOnlyCollection<T>, IExtendedReadOnlyCollection<T>
    {
        public ExtendedReadOnlyCollection(IEnumerable<T> items)
            : base(items.ToList())
        {
        }
    }
}
