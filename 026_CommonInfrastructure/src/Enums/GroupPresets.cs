namespace Common.Infrastructure.Enums
{
    /// <summary>
    /// The fixed groups of looks that every preset list has besides its own groups.
    /// </summary>
    public enum GroupPresets
    {
        All_,
        Favorite,
        User_,
        More
    }
}
