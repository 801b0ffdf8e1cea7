/*
 * The two modes an ImagesUpdatedArgs carries for its images: Replace, Remove.
 */
namespace FenteNo.DAM.Core.Enums
{
    public enum ImagesUpdateModeEnum
    {
        Replace,
        Remove,
    }
}
