using Common.Login.Interfaces;
using Common.Web.DataModels;

namespace Common.Login.DataModels
{
    /// <summary>
    /// Settings of a promo page (membership, referral, help pages); its page calls
    /// CefJsObjectCallBack.
    /// </summary>
    public class PromoWebSettings : WebBrowserSettingsBase
    {
        public PromoWebSettings(IPromoWebClient promoWebClient)
        {
            WebClient = promoWebClient;
            CefJsObjectContainer = new CefJsObjectCallBackContainer(CefJsObjectCallBack);
        }

        public IPromoWebClient WebClient { get; }

        public CefJsObjectCallBack CefJsObjectCallBack { get; } = new CefJsObjectCallBack();
    }
}
