namespace Common.Native.Models
{
    public static class MonitorInfo
    {
        /// <summary>
        /// The dots per inch of a display at 100% scale.
        /// </summary>
        public const double DefaultDpi = 96d;

        /// <summary>
        /// The colour profile of the display the program is on; null until it is known.
        /// </summary>
        public static string ColorProfile { get; set; }

        /// <summary>
        /// The system's sRGB profile, used while the display's is not known.
        /// </summary>
        public static string DefaultColorProfile { get; } = System.IO.Path.Combine(
            System.Environment.GetFolderPath(System.Environment.SpecialFolder.System), "spool", "drivers", "color", "sRGB Color Space Profile.icm");
    }
}
