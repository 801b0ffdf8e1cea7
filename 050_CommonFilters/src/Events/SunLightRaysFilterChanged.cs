using Prism.Events;

namespace Common.Filters.Events
{
    /// <summary>
    /// Published with a sun rays filter when its rays' source is to be placed on the image.
    /// </summary>
    public class SunLightRaysFilterChanged : PubSubEvent<FilterChangedParameters>
    {
    }
}
