/*
 * Locks, when true, or unlocks the current composer's tools.
 */
namespace Common.Infrastructure.Interfaces
{
    public interface IToolsLocker
    {
        void LockToolsForCurrentComposer(bool isLocked);
    }
}
