/*
 * Pairs a caught exception with an optional memory dump for crash handlers. AsThrowable returns
 * the stored exception, which may be null.
 */
using System;

namespace Common.Infrastructure.Common.CrashLogging
{
    public class CorruptedStateException : ICorruptedStateException
    {
        private readonly Exception _exception;

        public CorruptedStateException(Exception exception, byte[] memoryDump)
        {
            _exception = exception;
            MemoryDump = memoryDump;
        }

        public byte[] MemoryDump { get; set; }

        public Exception AsThrowable() => _exception;
    }
}
