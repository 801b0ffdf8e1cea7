namespace Common.WebBrowser.Views
{
    /// <summary>
    /// The survey's window.
    /// </summary>
    public class SurveyWebWindow : WebWindow
    {
    }
}
