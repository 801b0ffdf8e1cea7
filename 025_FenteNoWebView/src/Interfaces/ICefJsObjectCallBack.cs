/*
 * Lists the four calls CefJsObject relays; WebHelper implements them explicitly.
 */
namespace FenteNo.WebView.Interfaces
{
    public interface ICefJsObjectCallBack
    {
        void HandleSetBrowserSize(int width, int height);
        void OpenWebview(string url);
        void SetActivationResult(string param);
        void ClosePopup(string param);
    }
}
