using Common.Infrastructure.Enums;
using Prism.Events;

namespace Common.Infrastructure.Events.Navigation
{
    /// <summary>
    /// Published with the module that a navigation has finished showing.
    /// </summary>
    public class NavigationToModuleFinishedEvent : PubSubEvent<NavigationToViewEnum>
    {
    }
}
