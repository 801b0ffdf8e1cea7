using Prism.Events;

namespace Common.Filters.Events.FiltersEvents
{
    /// <summary>
    /// Published with the vignette filter when its centre is to be placed on the image.
    /// </summary>
    public class PlaceCenterModeChanged : PubSubEvent<FilterChangedParameters>
    {
    }
}
