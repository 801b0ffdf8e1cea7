using Prism.Events;

namespace Common.Infrastructure.Events.PanelsVisibility
{
    /// <summary>
    /// Published with whether the presets panel is now shown.
    /// </summary>
    public class PresetsVisibilityChanged : PubSubEvent<bool>
    {
    }
}
