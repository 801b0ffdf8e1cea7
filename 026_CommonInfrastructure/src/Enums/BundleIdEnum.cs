/*
 * Bundle identifiers, as they are named; two values are defined.
 */
namespace Common.Infrastructure.Enums
{
    public enum BundleIdEnum
    {
        PS5L_Network,
        PS5L_Blackjack,
    }
}
