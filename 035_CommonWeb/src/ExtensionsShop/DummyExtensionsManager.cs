using System;
using System.Collections.Generic;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Logics;
using Common.Web.Interfaces;

namespace Common.Web.ExtensionsShop
{
    /// <summary>
    /// The extensions manager of a program without a shop account: no installed asset is known
    /// and the user has no shop configuration; the shop opens as a web page.
    /// </summary>
    public class DummyExtensionsManager : IExtensionsManager
    {
        private readonly IOnlineUrls _onlineUrls;

        public DummyExtensionsManager(IOnlineUrls onlineUrls)
        {
            _onlineUrls = onlineUrls;
        }

        public event Action UpdateAssetsLocks;

        public IReadOnlyDictionary<int, string> AssetsInstalledList => null;

        public string GetUserConfigInfo(string token) => string.Empty;

        public void RaiseUpdateTemplates() => UpdateAssetsLocks?.Invoke();

        public void GoToShop() => UrlManager.OpenUrl(_onlineUrls.ExtensionsShop);
    }
}
