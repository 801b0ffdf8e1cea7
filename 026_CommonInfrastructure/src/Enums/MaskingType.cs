/*
 * The kinds of masking; None is the zero value a new field starts with.
 */
namespace Common.Infrastructure.Enums
{
    public enum MaskingType
    {
        None,
        All,
        Brush,
        LinearGradient,
        AI,
        AISmart,
        Human,
        BackgroundRemoval,
        Luminosity,
        RadialGradient,
    }
}
