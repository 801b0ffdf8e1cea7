using Prism.Events;

namespace Common.Filters.Events.FiltersEvents
{
    /// <summary>
    /// Published with the tilt-shift filter when its band is to be edited on the image.
    /// </summary>
    public class TiltShiftModeChanged : PubSubEvent<FilterChangedParameters>
    {
    }
}
