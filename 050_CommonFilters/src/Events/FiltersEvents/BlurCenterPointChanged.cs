using Prism.Events;

namespace Common.Filters.Events.FiltersEvents
{
    /// <summary>
    /// Published with the blur filter when the centre of its twist moved.
    /// </summary>
    public class BlurCenterPointChanged : PubSubEvent<FilterChangedParameters>
    {
    }
}
