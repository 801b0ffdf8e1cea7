/*
 * Result of loading a document: no errors, or an image load error.
 */
namespace Common.Infrastructure.Enums
{
    public enum DocumentErrorsEnum
    {
        NoErrors,
        LoadImageError,
    }
}
