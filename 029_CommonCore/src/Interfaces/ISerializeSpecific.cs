/*
 * Declares no members, so implementing it adds no obligations beyond the type.
 */
namespace Common.Core.Interfaces
{
    public interface ISerializeSpecific
    {
    }
}
