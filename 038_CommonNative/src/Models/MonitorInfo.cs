namespace Common.Native.Models
{
    public static class MonitorInfo
    {
        /// <summary>
        /// The dots per inch of a display at 100% scale.
        /// </summary>
        public const double DefaultDpi = 96d;
    }
}
