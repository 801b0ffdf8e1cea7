namespace Common.Web.DataModels.Assets
{
    /// <summary>
    /// An asset of the shop that the user bought, and whether it is installed here.
    /// </summary>
    public class MarketplaceAsset
    {
        public string Id { get; set; }

        public bool Installed { get; set; }
    }
}
