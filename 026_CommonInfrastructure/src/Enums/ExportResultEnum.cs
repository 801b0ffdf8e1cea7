/*
 * How an export ended; Normal is the zero, default value.
 */
namespace Common.Infrastructure.Enums
{
    public enum ExportResultEnum
    {
        Normal,
        Success,
        Cancelled,
    }
}
