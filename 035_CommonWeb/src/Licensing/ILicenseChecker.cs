using System;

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

        event Action<string> UserChanged;

        event Action<bool> IsLiteVersionChanged;
    }
}
