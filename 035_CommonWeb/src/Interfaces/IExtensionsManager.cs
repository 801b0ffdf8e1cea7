using System;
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

        /// <summary>
        /// Raised when what the user owns changed, so that locked items are to be checked again.
        /// </summary>
        event Action UpdateAssetsLocks;

        /// <summary>
        /// Has the presets reread what the user owns, as after a change of user.
        /// </summary>
        void RaiseUpdateTemplates();
    }
}
