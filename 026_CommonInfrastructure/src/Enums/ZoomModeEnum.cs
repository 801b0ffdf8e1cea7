/*
 * The zoom modes; Fit is the zero value and default.
 */
namespace Common.Infrastructure.Enums
{
    public enum ZoomModeEnum
    {
        Fit,
        Original,
        PreventRatio,
        ToScreen,
    }
}
