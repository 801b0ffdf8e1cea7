using Common.Infrastructure.Enums;
using Prism.Events;

namespace Common.Infrastructure.Events.Navigation
{
    /// <summary>
    /// Published with the module the program has navigated to.
    /// </summary>
    public class NavigationToModuleEvent : PubSubEvent<NavigationToViewEnum>
    {
    }
}
