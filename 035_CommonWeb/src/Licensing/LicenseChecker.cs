// Stand-in for the licence server's client: the server always refuses, so no user, licence,
// trial or membership is known and every licence gate stays closed.
using System;
using System.Threading.Tasks;
using Common.Web.Enums;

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

        public string GetUserId() => null;

        public bool IsUserExist => false;

        public bool PasswordResetNeeded => false;

        public bool IsExistOverdueSubscription => false;

        /// <summary>
        /// The server knows no user, so the answer is always "signed out" and no re-check follows.
        /// </summary>
        public Task<LicenseTypeEnum> CheckAsync(Action onlineReCheckFailed) => Task.FromResult(LicenseTypeEnum.SignedOut);

        public bool IsUserHasLicense() => false;

        /// <summary>
        /// An activation result is only trusted from the licence server, which is not reached, so
        /// nothing is activated.
        /// </summary>
        public Task OnActivationResultAsync(string userDataJson) => Task.CompletedTask;

        public void NotifyIsLiteVersionChanged() => IsLiteVersionChanged?.Invoke(IsLiteVersion);
    }
}
