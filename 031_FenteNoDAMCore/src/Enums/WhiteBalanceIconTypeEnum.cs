namespace FenteNo.DAM.Core.Enums
{
    /// <summary>
    /// The icon shown for the light source an image's EXIF names.
    /// </summary>
    public enum WhiteBalanceIconTypeEnum
    {
        UndefinedLightSource,
        Daylight,
        Fluorescent,
        Tungsten,
        Flash,
        Cloudy,
        Shade
    }
}
