using Prism.Events;

namespace Common.Filters.Events.FiltersEvents
{
    /// <summary>
    /// Published with the sun rays filter when the centre of its rays moved.
    /// </summary>
    public class SunRaysCenterPointChanged : PubSubEvent<FilterChangedParameters>
    {
    }
}
