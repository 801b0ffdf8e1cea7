/*
 * A flag test that is true when source and flag share any bit, not only when they share all bits.
 */
using FenteNo.DAM.Infrastructure.Enums;

namespace FenteNo.DAM.Infrastructure.Extensions
{
    public static class FilterTypeEnumExtensions
    {
        public static bool IsSet(this FilterTypeEnum source, FilterTypeEnum flag)
        {
            // For example, IsSet(Red | Blue) is true when only Red is set in source.
            return (source & flag) != 0;
        }
    }
}
