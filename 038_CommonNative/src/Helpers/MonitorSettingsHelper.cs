using System.Runtime.InteropServices;

namespace Common.Native.Helpers
{
    public static class MonitorSettingsHelper
    {
        /// <summary>
        /// The dots per inch of the primary display, as the system scales it.
        /// </summary>
        public static uint GetMonitorDPI() => GetDpiForSystem();

        [DllImport("user32.dll")]
        private static extern uint GetDpiForSystem();
    }
}
