namespace Common.Web.Enums
{
    /// <summary>
    /// The web page an asset was downloaded from.
    /// </summary>
    public enum AssetWebPage
    {
        Marketplace,
        Membership,
        Skies,
        Purchases
    }
}
