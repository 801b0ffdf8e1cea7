/*
 * Declares no members, so implementing it only marks a type as a plugin saver.
 */
namespace Common.Core.Interfaces
{
    public interface IPluginSaver
    {
    }
}
