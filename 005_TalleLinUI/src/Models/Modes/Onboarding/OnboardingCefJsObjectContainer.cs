/*
 * Creates one onboarding script object per container and returns that same instance from every
 * GetCefJsObject call.
 */
using Common.Web.DataModels;

namespace TalleLin.UI.Models.Modes.Onboarding
{
    internal class OnboardingCefJsObjectContainer : BaseCefJsObjectContainer
    {
        private readonly OnboardingCefJsObject _cefJsObject;

        public OnboardingCefJsObjectContainer()
        {
            _cefJsObject = new OnboardingCefJsObject();
        }

        public override object GetCefJsObject()
        {
            return _cefJsObject;
        }
    }
}
