using Prism.Events;

namespace Common.Infrastructure.Events.Navigation
{
    /// <summary>
    /// Published with whether the right panel now shows a module of its own (the editing panels) rather than the library.
    /// </summary>
    public class NavigationToModuleRightPanelEvent : PubSubEvent<bool>
    {
    }
}
