using System;
using Newtonsoft.Json;

namespace Common.Web.DataModels
{
    /// <summary>
    /// The object the news, survey and shop pages call from script. Its lowercase methods are the
    /// names pages call; each raises the event of the same meaning for the window's view model.
    /// </summary>
    public class CefJsObjectCallBack
    {
        public event Action Close;

        public event Action<int, int> SetBrowserSize;

        public event Action<string> OpenWebview;

        public event Action<string> ClosePopup;

        public void close()
        {
            Close?.Invoke();
        }

        /// <summary>
        /// The page's JSON size; text that gives no size is ignored.
        /// </summary>
        public void getWindowSize(string param)
        {
            var size = JsonConvert.DeserializeObject<CallbackSizeDataModel>(param ?? string.Empty);
            if (size != null)
            {
                SetBrowserSize?.Invoke(size.Width, size.Height);
            }
        }

        public void openWebview(string url)
        {
            OpenWebview?.Invoke(url);
        }

        public void closePopup(string param)
        {
            ClosePopup?.Invoke(param);
        }
    }
}
