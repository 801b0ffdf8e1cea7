using System.Collections.Generic;

namespace Common.Web.Interfaces
{
    public interface IExtensionsManager
    {
        string GetUserConfigInfo(string token);

        /// <summary>
        /// The installed assets, by number; null before they are known.
        /// </summary>
        IReadOnlyDictionary<int, string> AssetsInstalledList { get; }

        void GoToShop();
    }
}
