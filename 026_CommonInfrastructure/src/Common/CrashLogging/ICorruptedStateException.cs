using System;

namespace Common.Infrastructure.Common.CrashLogging
{
    /// <summary>
    /// A fault that corrupts the process state, with the memory dump taken when it happened.
    /// </summary>
    public interface ICorruptedStateException
    {
        byte[] MemoryDump { get; set; }

        Exception AsThrowable();
    }
}
