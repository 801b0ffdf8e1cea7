using System.Runtime.InteropServices;

namespace Common.WebBrowser.Helpers
{
    /// <summary>
    /// Helpers around the embedded web browser.
    /// </summary>
    public static class BrowserHelper
    {
        private const int UrlMonOptionUserAgent = 0x10000001;

        /// <summary>
        /// The user agent the embedded browser sends, set when the engine starts; null while it is
        /// not running.
        /// </summary>
        public static string UserAgent { get; private set; }

        /// <summary>
        /// True when the element is a web browser control, which handles its own keys.
        /// </summary>
        public static bool IsWebBrowserControl(object element)
        {
            return element is System.Windows.Controls.WebBrowser;
        }

        public static void InitWebBrowserEngine(string userAgent)
        {
            UserAgent = userAgent;
            UrlMkSetSessionOption(UrlMonOptionUserAgent, userAgent, userAgent.Length, 0);
        }

        public static void ShutdownWebBrowserEngine()
        {
            UserAgent = null;
        }

        [DllImport("urlmon.dll", CharSet = CharSet.Ansi)]
        private static extern int UrlMkSetSessionOption(int option, string buffer, int length, int reserved);
    }
}
