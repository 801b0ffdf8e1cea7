/*
 * The application identifiers in use; two values are defined.
 */
namespace Common.Infrastructure.Enums
{
    public enum ApplicationIDEnum
    {
        L7,
        PhotoshopPro
    }
}
