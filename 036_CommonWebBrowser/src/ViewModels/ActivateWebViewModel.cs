using Common.Web.Interfaces;

namespace Common.WebBrowser.ViewModels
{
    /// <summary>
    /// The purchase window's state; without a network the window says so instead of a page.
    /// </summary>
    public class ActivateWebViewModel : WebViewModel
    {
        public ActivateWebViewModel(IWebBrowserSettings settings, bool isNetworkAvailable)
            : base(settings)
        {
            IsNetworkAvailable = isNetworkAvailable;
        }

        public bool IsNetworkAvailable { get; }
    }
}
