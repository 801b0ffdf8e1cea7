namespace Common.WebBrowser.Views
{
    /// <summary>
    /// The news screen's window.
    /// </summary>
    public class NewsWebWindow : WebWindow
    {
    }
}
