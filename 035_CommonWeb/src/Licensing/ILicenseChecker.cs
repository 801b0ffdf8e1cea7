using System;
using System.Threading.Tasks;
using Common.Web.Enums;

namespace Common.Web.Licensing
{
    public interface ILicenseChecker
    {
        bool IsLiteVersion { get; }

        bool IsPluginOnlyVersion { get; }

        /// <summary>
        /// True while the signed-in user's membership gives the membership content.
        /// </summary>
        bool IsMembership { get; }

        /// <summary>
        /// True while the user runs a trial.
        /// </summary>
        bool IsTrial { get; }

        /// <summary>
        /// True once the program is activated with a licence.
        /// </summary>
        bool IsActivated { get; }

        string GetUserToken();

        string GetUserId();

        /// <summary>
        /// Asks the licence server about the user; the callback runs when a later online re-check
        /// fails.
        /// </summary>
        Task<LicenseTypeEnum> CheckAsync(Action onlineReCheckFailed);

        bool IsUserHasLicense();

        bool IsUserExist { get; }

        bool PasswordResetNeeded { get; }

        bool IsExistOverdueSubscription { get; }

        /// <summary>
        /// Takes the result of an activation (the sign-in page's user data).
        /// </summary>
        Task OnActivationResultAsync(string userDataJson);

        /// <summary>
        /// Raises IsLiteVersionChanged with the current answer.
        /// </summary>
        void NotifyIsLiteVersionChanged();

        event Action<string> UserChanged;

        event Action<bool> IsLiteVersionChanged;
    }
}
