/*
 * Wraps a CefJsObjectCallBack behind BaseCefJsObjectContainer, as NewsScreenWebSettings does with
 * its own callback object.
 */
namespace Common.Web.DataModels
{
    /// <summary>
    /// Hands pages the settings' callback object.
    /// </summary>
    public class CefJsObjectCallBackContainer : BaseCefJsObjectContainer
    {
        private readonly CefJsObjectCallBack _cefJsObjectCallBack;

        public CefJsObjectCallBackContainer(CefJsObjectCallBack cefJsObjectCallBack)
        {
            _cefJsObjectCallBack = cefJsObjectCallBack;
        }

        /// <summary>
        /// Returns the very instance given to the constructor, so handlers subscribed on it receive
        /// the page's calls.
        /// </summary>
        public override object GetCefJsObject()
        {
            return _cefJsObjectCallBack;
        }
    }
}
