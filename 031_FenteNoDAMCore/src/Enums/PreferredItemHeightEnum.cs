namespace FenteNo.DAM.Core.Enums
{
    /// <summary>
    /// The gallery's tile sizes, smallest first.
    /// </summary>
    public enum PreferredItemHeightEnum
    {
        Small,
        Medium,
        Large,
    }
}
