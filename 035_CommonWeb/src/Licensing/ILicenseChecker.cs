using System;

namespace Common.Web.Licensing
{
    public interface ILicenseChecker
    {
        string GetUserToken();

        event Action<string> UserChanged;

        event Action<bool> IsLiteVersionChanged;
    }
}
