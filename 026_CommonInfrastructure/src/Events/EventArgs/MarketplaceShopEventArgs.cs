namespace Common.Infrastructure.Events.EventArgs
{
    /// <summary>
    /// What the marketplace should open on: one asset, a category, or, with neither, its start.
    /// </summary>
    public class MarketplaceShopEventArgs
    {
        public MarketplaceShopEventArgs(string assetGuid, string category)
        {
            AssetGuid = assetGuid;
            Category = category;
        }

        public string AssetGuid { get; }

        public string Category { get; }
    }
}
