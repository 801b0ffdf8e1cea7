using Prism.Events;

namespace Common.Filters.Events.FiltersEvents
{
    /// <summary>
    /// Published with the blur filter when the centre of its twist is to be placed on the image.
    /// </summary>
    public class PlaceBlurCenterModeChanged : PubSubEvent<FilterChangedParameters>
    {
    }
}
