using Prism.Events;

namespace Common.Filters.Events.FiltersEvents
{
    /// <summary>
    /// Published with the tilt-shift filter when its values changed.
    /// </summary>
    public class TiltShiftChanged : PubSubEvent<FilterChangedParameters>
    {
    }
}
