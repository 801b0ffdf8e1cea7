using FenteNo.DAM.Core.Enums;

namespace FenteNo.DAM.Core.Helpers
{
    /// <summary>
    /// What a tile size means for the gallery's layout and previews.
    /// </summary>
    public static class PreferredItemHeightHelper
    {
        /// <summary>
        /// Tiles in a row: the smaller the tiles, the more of them.
        /// </summary>
        public static int ToCellsInRowCount(PreferredItemHeightEnum height) => height switch
        {
            PreferredItemHeightEnum.Small => 8,
            PreferredItemHeightEnum.Medium => 5,
            _ => 3,
        };

        /// <summary>
        /// The preview width that fills a tile of this size without upscaling.
        /// </summary>
        public static PreviewSizeEnum ToPreviewSize(PreferredItemHeightEnum height) => height switch
        {
            PreferredItemHeightEnum.Small => PreviewSizeEnum.Width150Px,
            PreferredItemHeightEnum.Medium => PreviewSizeEnum.Width300Px,
            _ => PreviewSizeEnum.Width600Px,
        };
    }
}
