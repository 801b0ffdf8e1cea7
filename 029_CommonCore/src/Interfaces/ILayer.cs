/*
 * Declares no members, so implementing it only marks a type as a layer.
 */
namespace Common.Core.Interfaces
{
    public interface ILayer
    {
    }
}
