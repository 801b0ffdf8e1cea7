/*
 * An event raised with the target module; each handler returns a task.
 */
using System;
using System.Threading.Tasks;
using Common.Infrastructure.Enums;

namespace Common.Infrastructure.Interfaces.Managers
{
    public interface INavigationSynchronizer
    {
        event Func<NavigationToViewEnum, Task> NavigationStarted;
    }
}
