using System;

namespace Common.Web.Licensing
{
    public interface ILicenseChecker
    {
        bool IsLiteVersion { get; }

        bool IsPluginOnlyVersion { get; }

        string GetUserToken();

        event Action<string> UserChanged;

        event Action<bool> IsLiteVersionChanged;
    }
}
