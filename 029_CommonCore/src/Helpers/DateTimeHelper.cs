using System;

namespace Common.Core.Helpers
{
    public static class DateTimeHelper
    {
        /// <summary>
        /// The current time as a Unix timestamp in seconds, as servers give times.
        /// </summary>
        public static long GetTimeStamp() => DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    }
}
