using Prism.Events;

namespace Common.Infrastructure.Events.PanelsVisibility
{
    /// <summary>
    /// Published with whether the right panel is now visible.
    /// </summary>
    public class RightPanelVisibilityChanged : PubSubEvent<bool>
    {
    }
}
