using Prism.Events;

namespace Common.Infrastructure.Events.PanelsVisibility
{
    /// <summary>
    /// Published with whether the film strip (the left panel) is now visible.
    /// </summary>
    public class FilmStripVisibilityChanged : PubSubEvent<bool>
    {
    }
}
