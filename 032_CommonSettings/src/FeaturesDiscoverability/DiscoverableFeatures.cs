namespace Common.Settings.FeaturesDiscoverability
{
    /// <summary>
    /// The features that carry a "new" mark until the user first opens them; a filter's member is
    /// its untranslated name without spaces followed by "Filter".
    /// </summary>
    public enum DiscoverableFeatures
    {
        None,
        SelMask,
        AIFaceDepthFilter,
        BokehFilter,
        DeblurAIFilter,
        DenoiseAIFilter,
        LensCorrectionFilter,
        MagicLightsFilter,
        WaterColorFilter,
    }
}
