/*
 * Maps each photography domain to a before/after sample set: one original photo, one photo per
 * effect, one photo with both effects applied, and the two effect labels. BeforeAfterStepViewModel
 * looks up the user's selected domain in this table, loads the four images from the pack URIs
 * stored here, and translates the two labels, so the labels also serve as translation keys. The
 * step pairs its first toggle with Effect1ImagePath and Effect1Label and its second toggle with
 * the Effect2 pair. Each label must therefore describe the effect in the image file it sits next
 * to.
 */
namespace TalleLin.UI.ViewModels.UserQualification
{
    // Profile tuple: domain -> AI effect 1 + effect 2 + combined result.
    // Used by BeforeAfterStepViewModel to show the proper before/after sample
    // matching the user's selected domain.
    public static class BeforeAfterConfigMap
    {
        /// <summary>
        /// Every sample path is this pack URI prefix plus a file name, so each file must be
        /// compiled into the NorviVio.UI assembly as a resource under Resources/UserQualification.
        /// </summary>
        private const string _basePath = "pack://application:,,,/Aperty.Parts;component/005_TalleLinUI/src/Resources/UserQualification/";

        /// <summary>
        /// The table is keyed by UserDomain and read with the indexer, so a domain without an entry
        /// makes BeforeAfterStepViewModel's constructor throw KeyNotFoundException. Each of the
        /// eight domains offered by DomainStepViewModel has an entry here. File names are used
        /// unchanged, including their spaces and plus signs, so each one must match the resource
        /// name exactly. For example, the Weddings original image resolves to the prefix followed
        /// by wedding_original.jpg.
        /// </summary>
        public static readonly System.Collections.Generic.Dictionary<UserDomain, BeforeAfterConfig> Configs = new System.Collections.Generic.Dictionary<UserDomain, BeforeAfterConfig>
        {
            [UserDomain.Weddings] = new BeforeAfterConfig
            {
                OriginalImagePath = _basePath + "wedding_original.jpg",
                Effect1ImagePath = _basePath + "wedding_teeth whitening.jpg",
                Effect2ImagePath = _basePath + "wedding_dark circles removal.jpg",
                BothEffectsImagePath = _basePath + "wedding_teeth whitening + dark circles removal.jpg",
                Effect1Label = "Teeth Whitening",
                Effect2Label = "Dark Circles Removal",
            },
            [UserDomain.Family] = new BeforeAfterConfig
            {
                OriginalImagePath = _basePath + "family_original.jpg",
                Effect1ImagePath = _basePath + "family_shine removal.jpg",
                Effect2ImagePath = _basePath + "family_teeth whitening.jpg",
                BothEffectsImagePath = _basePath + "family_shine removal + teeth whitening.jpg",
                Effect1Label = "Shine Removal",
                Effect2Label = "Teeth Whitening",
            },
            [UserDomain.Seniors] = new BeforeAfterConfig
            {
                OriginalImagePath = _basePath + "seniors_original.jpg",
                Effect1ImagePath = _basePath + "seniors_preset.jpg",
                Effect2ImagePath = _basePath + "seniors_portrait bokeh.jpg",
                BothEffectsImagePath = _basePath + "seniors_preset+portrait bokeh.jpg",
                Effect1Label = "Preset",
                Effect2Label = "Portrait Bokeh",
            },
            [UserDomain.Headshots] = new BeforeAfterConfig
            {
                OriginalImagePath = _basePath + "headshots_original.jpg",
                Effect1ImagePath = _basePath + "headshots_blemish removal.jpg",
                Effect2ImagePath = _basePath + "headshots_dark circles removal.jpg",
                BothEffectsImagePath = _basePath + "headshots_dark circles removal + blemish removal.jpg",
                Effect1Label = "Blemish Removal",
                Effect2Label = "Dark Circles Removal",
            },
            [UserDomain.Sports] = new BeforeAfterConfig
            {
                OriginalImagePath = _basePath + "sports_original.jpg",
                Effect1ImagePath = _basePath + "sports_blackwhite.jpg",
                Effect2ImagePath = _basePath + "sports_vignette.jpg",
                BothEffectsImagePath = _basePath + "Sports_blackwhite + vignette.jpg",
                Effect1Label = "Black & White",
                Effect2Label = "Vignette",
            },
            [UserDomain.Fashion] = new BeforeAfterConfig
            {
                OriginalImagePath = _basePath + "fashion_original.jpg",
                Effect1ImagePath = _basePath + "fashion_blush.jpg",
                Effect2ImagePath = _basePath + "fashion_eye enhancement.jpg",
                BothEffectsImagePath = _basePath + "fashion_eye enhancement + blush.jpg",
                Effect1Label = "Blush",
                Effect2Label = "Eye Enhancement",
            },
            [UserDomain.Events] = new BeforeAfterConfig
            {
                OriginalImagePath = _basePath + "events_original.jpg",
                Effect1ImagePath = _basePath + "events_skin smoothing.jpg",
                Effect2ImagePath = _basePath + "events_eyebrows arch.jpg",
                BothEffectsImagePath = _basePath + "events_skin smoothing + eyebrows arch .jpg",
                Effect1Label = "Skin Smoothing",
                Effect2Label = "Eyebrows Arch",
            },
            [UserDomain.Other] = new BeforeAfterConfig
            {
                OriginalImagePath = _basePath + "other_original.jpg",
                Effect1ImagePath = _basePath + "other_dark circles removal.jpg",
                Effect2ImagePath = _basePath + "other_skin smoothing.jpg",
                BothEffectsImagePath = _basePath + "other_dark circles removal + skin smoothing.jpg",
                Effect1Label = "Dark Circles Removal",
                Effect2Label = "Skin Smoothing",
            },
        };
    }
}
