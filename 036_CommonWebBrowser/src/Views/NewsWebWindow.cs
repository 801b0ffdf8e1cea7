// Stand-in for the embedded browser's news window: like WebWindow, it loads no page.
namespace Common.WebBrowser.Views
{
    /// <summary>
    /// The news screen's window.
    /// </summary>
    public class NewsWebWindow : WebWindow
    {
    }
}
