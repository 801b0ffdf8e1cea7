using System;

namespace Common.Infrastructure.Common.Web
{
    /// <summary>
    /// A span of whole seconds, as web services give waits.
    /// </summary>
    public readonly struct Seconds
    {
        public Seconds(long value)
        {
            Value = value;
        }

        public long Value { get; }

        public TimeSpan ToTimeSpan() => TimeSpan.FromSeconds(Value);
    }
}
