// Stand-in for the shop's asset loader: this build reaches no shop, so nothing is bought or
// loaded, and an asset package opened from disk is not installed.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Common.Infrastructure.Logics.Loggers;
using Common.Web.DataModels.Assets;
using Common.Web.Enums;
using Common.Web.Interfaces;

namespace Common.Web.Helpers
{
    /// <summary>
    /// Stands in for the shop's asset loader: it reaches no shop, so nothing is bought or loaded
    /// and its events are never raised.
    /// </summary>
    public class AssetsLoader : IAssetsLoader
    {
        public event Action<AssetWebType, AssetWebPage> AssetLoaded;

        public event Action<AssetType> PurchaseAssetLoaded;

        public IEnumerable<MarketplaceAsset> GetPurchasedMarketplaceAssets() => Array.Empty<MarketplaceAsset>();

        /// <summary>
        /// Asset packages are the shop's, which is not reached: the package is not installed.
        /// </summary>
        public Task InstallAssetFromDiskAsync(string assetPath)
        {
            Log.Warning($"The asset package {assetPath} was not installed: the shop is not reached.");
            return Task.CompletedTask;
        }
    }
}
