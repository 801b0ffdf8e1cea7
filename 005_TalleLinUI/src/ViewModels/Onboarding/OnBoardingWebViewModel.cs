/*
 * Holds a string of content for a web view and raises a property change whenever SetContent
 * replaces it, so bound views pick up the new text.
 */
using Common.WebBrowser.ViewModels;
using Common.Web.Interfaces;

namespace TalleLin.UI.ViewModels.Onboarding
{
    public class OnBoardingWebViewModel : WebViewModel
    {
        private string _fileContent;
        public string FileContent { get => _fileContent; private set => SetProperty(ref _fileContent, value); }

        public OnBoardingWebViewModel(IWebBrowserSettings webBrowserSettings)
            : base(webBrowserSettings, null)
        {
        }

        public void SetContent(string content)
        {
            FileContent = content;
        }
    }
}
