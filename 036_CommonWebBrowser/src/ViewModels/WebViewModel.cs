using System;
using Common.MVVM;
using Common.Web.Interfaces;

namespace Common.WebBrowser.ViewModels
{
    /// <summary>
    /// A web window's state: the page, the size the page asked for, a page opened over it
    /// (WebviewUri), and the request to close.
    /// </summary>
    public class WebViewModel : ObservableItem
    {
        private int _width;
        private int _height;
        private string _webviewUri;

        public WebViewModel(IWebBrowserSettings settings)
        {
            Settings = settings;
            _width = settings.Width;
            _height = settings.Height;
        }

        /// <summary>
        /// With a page opened over the main one from the start; null for none.
        /// </summary>
        public WebViewModel(IWebBrowserSettings settings, string webviewUri)
            : this(settings)
        {
            _webviewUri = webviewUri;
        }

        public event Action CloseRequested;

        /// <summary>
        /// Whether the page has a page to go back to, as the browser reports it.
        /// </summary>
        public event Action<bool> CanGoBackUpdated;

        public IWebBrowserSettings Settings { get; }

        public string Title => Settings.Title;

        public string BrowserUri => Settings.BrowserUri;

        public int Width
        {
            get => _width;
            private set => SetProperty(ref _width, value);
        }

        public int Height
        {
            get => _height;
            private set => SetProperty(ref _height, value);
        }

        /// <summary>
        /// The page opened over the main one; null when there is none.
        /// </summary>
        public string WebviewUri
        {
            get => _webviewUri;
            private set => SetProperty(ref _webviewUri, value);
        }

        /// <summary>
        /// A size that is not positive is ignored.
        /// </summary>
        public void SetBrowserSize(int width, int height)
        {
            if (width <= 0 || height <= 0)
            {
                return;
            }

            Width = width;
            Height = height;
        }

        /// <summary>
        /// Opens the address as the main page.
        /// </summary>
        public void Navigate(string url)
        {
            Settings.BrowserUri = url;
            RaisePropertyChanged(nameof(BrowserUri));
        }

        public void UpdateCanGoBack(bool canGoBack)
        {
            CanGoBackUpdated?.Invoke(canGoBack);
        }

        public void OpenWebview(string url)
        {
            WebviewUri = url;
        }

        public void CloseWebview(string param)
        {
            WebviewUri = null;
        }

        public void CloseWindow()
        {
            CloseRequested?.Invoke();
        }
    }
}
