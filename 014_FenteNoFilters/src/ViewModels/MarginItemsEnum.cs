namespace FenteNo.Filters.ViewModels
{
    public enum MarginItemsEnum
    {
        /// <summary>
        /// Pixel sizes used for margins between panel items.
        /// </summary>
        InsideBlockSize = 6,
        BetweenBlockSize = 20, 
        LastItemSize = 28
    }
}
