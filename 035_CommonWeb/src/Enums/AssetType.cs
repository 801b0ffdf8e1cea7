namespace Common.Web.Enums
{
    /// <summary>
    /// The kind of a bought asset that has just been installed.
    /// </summary>
    public enum AssetType
    {
        Lut,
        Marketplace
    }
}
