namespace FenteNo.DAM.Core.Enums
{
    public static class PreferredItemHeightEnumExtensions
    {
        /// <summary>
        /// The next larger tile size; the largest stays as it is.
        /// </summary>
        public static PreferredItemHeightEnum GetNext(this PreferredItemHeightEnum height) =>
            height < PreferredItemHeightEnum.Large ? height + 1 : height;

        /// <summary>
        /// The next smaller tile size; the smallest stays as it is.
        /// </summary>
        public static PreferredItemHeightEnum GetPrevious(this PreferredItemHeightEnum height) =>
            height > PreferredItemHeightEnum.Small ? height - 1 : height;
    }
}
