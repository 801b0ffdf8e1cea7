/*
 * Holds the survey window's settings: the given survey client, and a container through which the
 * page's script calls this instance's callback object.
 */
using Common.Web.Interfaces;

namespace Common.Web.DataModels
{
    /// <summary>
    /// Settings of the survey window; its page calls CefJsObjectCallBack.
    /// </summary>
    public class SurveyWebSettings : WebBrowserSettingsBase
    {
        public SurveyWebSettings(ISurveyWebClient surveyWebClient)
        {
            WebClient = surveyWebClient;
            // The property initializer has already run, so this wraps its object.
            CefJsObjectContainer = new CefJsObjectCallBackContainer(CefJsObjectCallBack);
        }

        public ISurveyWebClient WebClient { get; }

        public CefJsObjectCallBack CefJsObjectCallBack { get; } = new CefJsObjectCallBack();
    }
}
