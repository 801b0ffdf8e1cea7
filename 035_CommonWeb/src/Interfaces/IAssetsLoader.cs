using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Common.Web.DataModels.Assets;
using Common.Web.Enums;

namespace Common.Web.Interfaces
{
    public interface IAssetsLoader
    {
        /// <summary>
        /// Raised with the kind of asset loaded from a web page of the shop, and that page.
        /// </summary>
        event Action<AssetWebType, AssetWebPage> AssetLoaded;

        /// <summary>
        /// Raised with the kind of a bought asset once it is loaded.
        /// </summary>
        event Action<AssetType> PurchaseAssetLoaded;

        /// <summary>
        /// The shop's assets that the user bought; null before they are known.
        /// </summary>
        IEnumerable<MarketplaceAsset> GetPurchasedMarketplaceAssets();

        /// <summary>
        /// Installs an asset package opened from disk.
        /// </summary>
        Task InstallAssetFromDiskAsync(string assetPath);
    }
}
