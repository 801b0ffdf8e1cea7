/*
 * Kinds of processing a layer's status events name alongside their stage.
 */
namespace Common.ImageProcessing.Primitives
{
    public enum ProcessingType
    {
        Composer,
        ApplyingPreset,
        EffectApplied,
        EffectParamRendered,
        Erase,
        Restore
    }
}
