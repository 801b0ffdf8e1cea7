/*
 * Three stages of an image's loading: none yet, a preview, or full.
 */
namespace Common.Core.DataModels
{
    public enum ImageLoadState
    {
        NotLoaded,
        Preview,
        Full,
    }
}
