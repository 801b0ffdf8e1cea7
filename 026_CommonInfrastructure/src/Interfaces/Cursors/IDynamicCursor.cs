/*
 * Gives a cursor typed only as IDisposable, which its holder can dispose.
 */
using System;

namespace Common.Infrastructure.Interfaces.Cursors
{
    public interface IDynamicCursor
    {
        IDisposable Cursor { get; }
    }
}
