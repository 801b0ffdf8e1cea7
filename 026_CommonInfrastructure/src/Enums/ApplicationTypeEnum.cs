/*
 * The kind of application; Aperty is its sole value.
 */
namespace Common.Infrastructure.Enums
{
    public enum ApplicationTypeEnum
    {
        Aperty,
    }
}
