// Stand-in for the embedded browser's survey window: like WebWindow, it loads no page.
namespace Common.WebBrowser.Views
{
    /// <summary>
    /// The survey's window.
    /// </summary>
    public class SurveyWebWindow : WebWindow
    {
    }
}
