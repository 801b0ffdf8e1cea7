/*
 * A web window's settings as WebBrowserSettingsBase implements them; only the page address and the
 * two lists can be set through this interface.
 */
using System.Collections.Generic;

namespace Common.Web.Interfaces
{
    public interface IWebBrowserSettings
    {
        string Title { get; }

        string BrowserUri { get; set; }

        int Width { get; }

        int Height { get; }

        List<string> JavaScriptList { get; set; }

        List<string> UriListToNotifyOnRequest { get; set; }
    }
}
