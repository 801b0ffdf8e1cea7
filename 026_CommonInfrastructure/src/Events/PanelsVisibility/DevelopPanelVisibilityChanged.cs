using Prism.Events;

namespace Common.Infrastructure.Events.PanelsVisibility
{
    /// <summary>
    /// Published with whether the develop panel is now shown.
    /// </summary>
    public class DevelopPanelVisibilityChanged : PubSubEvent<bool>
    {
    }
}
