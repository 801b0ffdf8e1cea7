using System;

namespace Common.Core.Helpers
{
    public static class DateTimeHelper
    {
        /// <summary>
        /// The current time as a Unix timestamp in seconds, as servers give times.
        /// </summary>
        public static long GetTimeStamp() => DateTimeOffset.UtcNow.ToUnixTimeSeconds();

        /// <summary>
        /// The time as a Unix timestamp in seconds.
        /// </summary>
        public static long GetUnixTimeSeconds(DateTime dateTime) => new DateTimeOffset(dateTime).ToUnixTimeSeconds();

        /// <summary>
        /// The local time of a Unix timestamp in seconds.
        /// </summary>
        public static DateTime GetDateTimeFromUnixSeconds(long seconds) => DateTimeOffset.FromUnixTimeSeconds(seconds).LocalDateTime;
    }
}
