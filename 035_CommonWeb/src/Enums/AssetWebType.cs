namespace Common.Web.Enums
{
    /// <summary>
    /// The kind of an asset downloaded from the web pages of the shop or the membership.
    /// </summary>
    public enum AssetWebType
    {
        Lut,
        Zip,
        MarketplaceAsset
    }
}
