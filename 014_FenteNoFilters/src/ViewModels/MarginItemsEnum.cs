/*
 * Named integer margin sizes. Several names share a value, such as Medium and MarginMedium at 12,
 * or BetweenBlockSize, MarginBig, ElementsGap20 and AfterFlipRotateButtons at 20, so converting
 * such a value back to a name does not fix which one results.
 */
namespace FenteNo.Filters.ViewModels
{
    public enum MarginItemsEnum
    {
        InsideBlockSize = 6,
        BetweenBlockSize = 20, 
        LastItemSize = 28,
        TinyMargin = 2,
        Small = 8,
        Medium = 12,
        Large = 24,
        MarginMedium = 12,
        MarginBig = 20,
        MarginXXLarge = 40,
        ElementsGap20 = 20,
        EffectsSections40 = 40,
        SmallMarginFilterNameBottom = 4,
        FilterInfoMargin = 10,
        AfterCropMode = 16,
        AfterFlipRotateButtons = 20,
        MarginBetweenEraseSizeBtn = 12,
        TwoTextureFilterParameters = 16,
        FourFilterParameters = 16,
        TwistedOrTiltShiftBlurCenterButton = 16
    }
}
