/*
 * Wraps the callback in a CefJsObject once at construction and hands that same instance out,
 * untyped, through the base-class accessor on every request.
 */
using Common.Web.DataModels;
using FenteNo.WebView.Helpers;
using FenteNo.WebView.Interfaces;

namespace FenteNo.WebView.DataModels
{
    internal class CefJsObjectContainer : BaseCefJsObjectContainer
    {
        private readonly CefJsObject _cefJsObject;

        public CefJsObjectContainer(ICefJsObjectCallBack cefJsObjectCallBack)
        {
            _cefJsObject = new CefJsObject(cefJsObjectCallBack);
        }

        public override object GetCefJsObject()
        {
            return _cefJsObject;
        }
    }
}
