/*
 * One megabyte in bytes: 1024 * 1024 = 1,048,576.
 */
namespace Common.Infrastructure.Common
{
    public static class CommonConstants
    {
        public const long BytesInMegabyte = 1024 * 1024;
    }
}
