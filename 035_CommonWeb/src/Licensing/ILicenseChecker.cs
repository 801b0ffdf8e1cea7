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

        string GetUserToken();

        event Action<string> UserChanged;

        event Action<bool> IsLiteVersionChanged;
    }
}
