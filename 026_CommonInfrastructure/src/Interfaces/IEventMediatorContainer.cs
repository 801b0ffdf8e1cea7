/*
 * Gives out an events group by type; T must be parameterless-constructible.
 */
namespace Common.Infrastructure.Interfaces
{
    public interface IEventMediatorContainer
    {
        T GetEvents<T>() where T : class, new();
    }
}
