/*
 * Holds a fixed, static lookup table that maps effect parameter keys to optional display
 * overrides. Each key is an effect identifier, a dot and a parameter name, and the parameter part
 * may contain spaces, as in "MIPLSkinFaceDarkCirclesEffect.Dark Circle". The nested EffectConfig
 * type holds the two overrides, a custom name and a group name, and an entry built with new
 * EffectConfig() leaves both null. The table is filled by the static field initializer before the
 * field is first read, and nothing in this file reads from it.
 */
using System;
using System.Collections.Generic;

namespace Luminar.Filters.Models
{
    /// <summary>
    /// Internal and holding only static data plus a nested type, so code in the assembly reaches
    /// the table as AnalyticsEffectConfiguration.EnabledEffects without needing an instance. Which
    /// effect parameters are listed depends solely on the keys below: a parameter whose key is
    /// absent has no entry at all, which is different from an entry whose EffectConfig has both
    /// properties null.
    /// </summary>
    internal class AnalyticsEffectConfiguration
    {
        /// <summary>
        /// Per-key display overrides. The two properties are independent, and in the table below no
        /// entry sets both: grouped parameters such as the Sharpen ones set only GroupName, and
        /// renamed ones such as "MIPLGrainNewEffect.Amount" set only CustomName. Being a class,
        /// each value is stored by reference and its setters are public, so changing a property on
        /// a looked-up value changes what every later lookup of that key returns.
        /// </summary>
        internal class EffectConfig
        {
            /// <summary>
            /// Replacement label for a single parameter; null when the entry leaves it unset. Names
            /// need not be unique: the five keys "MIPLAIFaceDepthEffect.Amount_0" through
            /// "Amount_4" all carry "Light Control", while "MIPLLensCorrectionEffect.Vertical",
            /// "Horizontal" and "Aspect" become "Transform Vertical", "Transform Horizontal" and
            /// "Transform Aspect". Some values just repeat the parameter part of the key, as with
            /// "Lips Saturation".
            /// </summary>
            public string? CustomName { get; set; }
            /// <summary>
            /// Label shared by several keys that belong together; null when unset. The group is
            /// written per entry and is not derived from the effect part of the key: the four
            /// "MIPLSkinContourEffect" keys split into "Contour" for AmountContour and
            /// FeatherMaskContour and "Makeup Highlights" for AmountHighlight and
            /// FeatherMaskHighlight. The table uses Curves (4 keys), Details (5), Sharpen (3),
            /// Structure (2), Noise Reduction (3), Contour (2) and Makeup Highlights (2).
            /// </summary>
            public string? GroupName { get; set; }
        }
        
        /// <summary>
        /// Keys use the default string comparer, so matching is ordinal and case-sensitive:
        /// "MIPLFaceEnhancerPerPersonEffect.Teeth whitening" with its lower-case w, or
        /// "MIPLNoseReshapeEffect.Move Nose x", must be looked up with exactly that casing and
        /// spacing. Temperature, Tint, Exposure, Contrast, Highlights and Shadows appear under both
        /// MIPLRawDevelopEffect and MIPLDevelopCommonEffectID, each prefix with its own key. The
        /// initializer calls Add per pair, so a repeated key throws during initialization,
        /// surfacing as TypeInitializationException. The indexer throws KeyNotFoundException for an
        /// absent key; TryGetValue returns false. readonly fixes only the reference; entries can
        /// still change.
        /// </summary>
        internal static readonly Dictionary<string, EffectConfig> EnabledEffects = new()
        {
            { "MIPLLensCorrectionEffect.DefringeOn",           new EffectConfig{ CustomName = "Optics Defringe"} },
            { "MIPLLensCorrectionEffect.Distortion",           new EffectConfig() },
            { "MIPLLensCorrectionEffect.Vignette",             new EffectConfig() },
            { "MIPLLensCorrectionEffect.Vertical",             new EffectConfig{ CustomName = "Transform Vertical"} },
            { "MIPLLensCorrectionEffect.Horizontal",           new EffectConfig{ CustomName = "Transform Horizontal"} },
            { "MIPLLensCorrectionEffect.Aspect",               new EffectConfig{ CustomName = "Transform Aspect"} },
            //basics
            { "MIPLRawDevelopEffect.Temperature",              new EffectConfig() },
            { "MIPLDevelopCommonEffectID.Temperature",         new EffectConfig() },
            { "MIPLRawDevelopEffect.Tint",                     new EffectConfig() },
            { "MIPLDevelopCommonEffectID.Tint",                new EffectConfig() },
            { "MIPLRawDevelopEffect.Exposure",                 new EffectConfig() },
            { "MIPLDevelopCommonEffectID.Exposure",            new EffectConfig() },
            { "MIPLDevelopCommonEffectID.Contrast",            new EffectConfig() },
            { "MIPLRawDevelopEffect.Contrast",                 new EffectConfig() },
            { "MIPLDevelopCommonEffectID.Highlights",          new EffectConfig() },
            { "MIPLRawDevelopEffect.Highlights",               new EffectConfig() },
            { "MIPLDevelopCommonEffectID.Shadows",             new EffectConfig() },
            { "MIPLRawDevelopEffect.Shadows",                  new EffectConfig() },
            { "MIPLBlackWhiteEffect.Whites",                   new EffectConfig() },
            { "MIPLBlackWhiteEffect.Blacks",                   new EffectConfig() },
            // curves 
            { "MIPLCurveEffect.RGB",                           new EffectConfig{ GroupName = "Curves"} },
            { "MIPLCurveEffect.R",                             new EffectConfig{ GroupName = "Curves"} },
            { "MIPLCurveEffect.G",                             new EffectConfig{ GroupName = "Curves"} },
            { "MIPLCurveEffect.B",                             new EffectConfig{ GroupName = "Curves"} },
            //color
            { "MIPLVibranceEffect.Vibrance",                   new EffectConfig() },
            { "MIPLSaturationEffect.Saturation",               new EffectConfig() },
            { "MIPLRemoveColorCastEffect.Amount",              new EffectConfig() },
            { "MIPLHueShiftEffect.Hue",                        new EffectConfig() },
            { "MIPLBWChannels_v1_Effect.Apply",                new EffectConfig{ CustomName = "Convert Black White"} },
            // detail sharpen and nr
            { "MIPLDetailsEffect.Overall_Small_Detail",        new EffectConfig{ GroupName = "Details"} },
            { "MIPLDetailsEffect.Overall_Medium_Detail",       new EffectConfig{ GroupName = "Details"} },
            { "MIPLDetailsEffect.Overall_Large_Detail",        new EffectConfig{ GroupName = "Details"} },
            { "MIPLDetailsEffect.HighlightsProtection",        new EffectConfig{ GroupName = "Details"} },
            { "MIPLDetailsEffect.Masking",                     new EffectConfig{ GroupName = "Details"} },
            { "MIPLSharpenEffect.Amount",                      new EffectConfig{ GroupName = "Sharpen"} },
            { "MIPLSharpenEffect.Radius",                      new EffectConfig{ GroupName = "Sharpen"} },
            { "MIPLSharpenEffect.Masking",                     new EffectConfig{ GroupName = "Sharpen"} },
            { "MIPLAIStructureEffect.Amount",                  new EffectConfig{ GroupName = "Structure"} },
            { "MIPLAIStructureEffect.Boost",                   new EffectConfig{ GroupName = "Structure"} },
            { "MIPLDenoiseLaplacianEffect.Luminosity",         new EffectConfig{ GroupName = "Noise Reduction"} },
            { "MIPLDenoiseLaplacianEffect.Color",              new EffectConfig{ GroupName = "Noise Reduction"} },
            { "MIPLDenoiseLaplacianEffect.Boost",              new EffectConfig{ GroupName = "Noise Reduction"} },
            // beauty
            { "MIPLSkinFaceDefectsEffect.Amount",              new EffectConfig() },
            { "MIPLSkinFaceDefectsEffect.Freckles",            new EffectConfig() },
            { "MIPLSkinFaceWrinklesEffect.Wrinkles_Amount",    new EffectConfig() },
            { "MIPLSkinFaceWrinklesEffect.Wrinkles Top",        new EffectConfig{ CustomName = "Wrinkles Forehead"} },
            { "MIPLSkinFaceWrinklesEffect.Wrinkles Bottom",     new EffectConfig{ CustomName = "Wrinkles Smile Line"} },
            { "MIPLSkinFaceWrinklesEffect.Wrinkles Eyes",       new EffectConfig{ CustomName = "Wrinkles Eyes"} },
            { "MIPLSkinFaceSmoothEffect.Amount",               new EffectConfig() },
            { "MIPLSkinFaceColorEffect.Amount",                 new EffectConfig() },
            { "MIPLSkinFaceDarkCirclesEffect.Dark Circle",     new EffectConfig() },
            { "MIPLFaceEnhancerPerPersonEffect.Face Light",      new EffectConfig() },
            { "MIPLSkinSoftenerNNEffect.ShineRemoval",          new EffectConfig{ CustomName = "Face Shine Removal"} },
            { "MIPLFaceEnhancerPerPersonEffect.Iris Visibility", new EffectConfig() },
            { "MIPLFaceEnhancerPerPersonEffect.Iris Flare",      new EffectConfig() },
            { "MIPLFaceEnhancerPerPersonEffect.Red Veins Removal", new EffectConfig{ CustomName = "Eyes Redness Removal"} },
            { "MIPLFaceEnhancerPerPersonEffect.Eye Whitening",   new EffectConfig() },
            { "MIPLFaceEnhancerPerPersonEffect.Eye Enhancer",    new EffectConfig() },
            { "MIPLFaceEnhancerPerPersonEffect.Teeth whitening", new EffectConfig() },
            { "MIPLFaceEnhancerPerPersonEffect.Teeth Brightening", new EffectConfig() },
            { "MIPLSkinFaceLipsEffect.Lips Blemish Removal",     new EffectConfig() },
            { "MIPLSkinFaceLipsEffect.Lips Smoothing",          new EffectConfig() },
            // contour
            { "MIPLSkinContourEffect.AmountContour",             new EffectConfig{ GroupName = "Contour"} },
            { "MIPLSkinContourEffect.FeatherMaskContour",        new EffectConfig{ GroupName = "Contour"} },
            { "MIPLSkinContourEffect.AmountHighlight",           new EffectConfig{ GroupName = "Makeup Highlights"} },
            { "MIPLSkinContourEffect.FeatherMaskHighlight",      new EffectConfig{ GroupName = "Makeup Highlights"} },
            { "MIPLSkinBlushEffect.AmountEyeliner",             new EffectConfig{ CustomName = "Eyeliner Amount"} },
            { "MIPLSkinBlushEffect.HueEyeliner",                new EffectConfig{ CustomName = "Eyeliner Hue"} },
            { "MIPLSkinBlushEffect.glowEyeliner",               new EffectConfig{ CustomName = "Eyeliner Glow"} },
            { "MIPLFaceEnhancerPerPersonEffect.Eyebrow Improve", new EffectConfig() },
            { "MIPLFaceEnhancerPerPersonEffect.Lips Saturation", new EffectConfig{ CustomName = "Lips Saturation"} },
            { "MIPLFaceEnhancerPerPersonEffect.Lips Redness",    new EffectConfig{ CustomName = "Lips Tone"} },
            { "MIPLFaceEnhancerPerPersonEffect.Lips Darkening",  new EffectConfig{  CustomName = "Lips Darkening"} },
            // body
            { "MIPLSkinBodySmoothEffect.Amount",                 new EffectConfig() },

            { "MIPLSlimFaceReshapeEffect.Slim Face",        new EffectConfig() },
            { "MIPLEyesReshapeEffect.Enlarge Eyes",           new EffectConfig{ CustomName = "Eyes Shape"} },
            { "MIPLEyesReshapeEffect.Eyebrow Arch Height",    new EffectConfig() },
            { "MIPLEyesReshapeEffect.Eyebrow Move Up",        new EffectConfig() },
            { "MIPLEyesReshapeEffect.Eyebrow Distance",      new EffectConfig() },
            { "MIPLNoseReshapeEffect.Widen Nose",            new EffectConfig() },
            { "MIPLNoseReshapeEffect.Enlarge Nose Tip",        new EffectConfig() },
            { "MIPLNoseReshapeEffect.Move Nose x",            new EffectConfig{ CustomName = "Nose Tip Position X"} },
            { "MIPLNoseReshapeEffect.Move Nose y",            new EffectConfig{ CustomName = "Nose Tip Position Y"} },
            { "MIPLMouthReshapeEffect.Lips Position",      new EffectConfig() },
            { "MIPLMouthReshapeEffect.Upper Lip",          new EffectConfig() },
            { "MIPLMouthReshapeEffect.Lower Lip",          new EffectConfig() },


            { "MIPLSlimPeople_vA0_Effect.Shape",           new EffectConfig{ CustomName = "Body Shape"} },
            { "MIPLSlimPeople_vA0_Effect.Abdomen",         new EffectConfig{ CustomName = "Body Abdomen"} },

            { "MIPLAIBokehEffect.Amount",                  new EffectConfig{ CustomName = "Bokeh"}},
            { "MIPLGrainNewEffect.Amount",                 new EffectConfig{ CustomName = "Film Grain"}},
            { "MIPLVignetteEffect.Amount",                 new EffectConfig{ CustomName = "Vignette"}},
            // portrait
            { "MIPLHighKeyEffect.Amount",                  new EffectConfig{ CustomName = "High Key"}},
            { "MIPLAIFaceDepthEffect.Amount_0",            new EffectConfig{ CustomName = "Light Control"}},
            { "MIPLAIFaceDepthEffect.Amount_1",            new EffectConfig{ CustomName = "Light Control" }},
            { "MIPLAIFaceDepthEffect.Amount_2",            new EffectConfig{ CustomName = "Light Control" }},
            { "MIPLAIFaceDepthEffect.Amount_3",            new EffectConfig{ CustomName = "Light Control" }},
            { "MIPLAIFaceDepthEffect.Amount_4",            new EffectConfig{ CustomName = "Light Control" }},
        };
    }
}
