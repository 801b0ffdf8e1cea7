using Prism.Events;

namespace Common.Filters.Events.FiltersEvents
{
    /// <summary>
    /// Published with the sky filter when its horizon is to be placed on the image.
    /// </summary>
    public class SkyReplacementFilterChanged : PubSubEvent<FilterChangedParameters>
    {
    }
}
