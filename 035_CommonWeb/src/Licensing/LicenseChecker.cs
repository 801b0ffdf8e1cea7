using System;

namespace Common.Web.Licensing
{
    /// <summary>
    /// The user's licence as the licence server tells it. The server is a stand-in that always
    /// refuses: no user is signed in and no licence, trial or membership is known, so every gate
    /// that asks stays closed.
    /// </summary>
    public class LicenseChecker : ILicenseChecker
    {
        public event Action<string> UserChanged;

        public event Action<bool> IsLiteVersionChanged;

        public bool IsLiteVersion => false;

        public bool IsPluginOnlyVersion => false;

        public bool IsMembership => false;

        public bool IsTrial => false;

        public bool IsActivated => false;

        public string GetUserToken() => null;
    }
}
