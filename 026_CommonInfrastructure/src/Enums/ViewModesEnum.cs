/*
 * The view modes; Grid, the zero value, is the default.
 */
namespace Common.Infrastructure.Enums
{
    public enum ViewModesEnum
    {
        Grid,
        GalleryView,
        AdjustView,
        PluginExport,
    }
}
