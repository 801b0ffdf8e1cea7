using System;

namespace Common.Core.Interfaces
{
    public interface ILayout
    {
        /// <summary>
        /// Changes whenever the layout's content changes, so a copy can tell whether it is stale.
        /// </summary>
        Guid State { get; }
    }
}
