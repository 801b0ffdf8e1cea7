using Common.Crop.Models;
using Prism.Events;

namespace Common.Infrastructure.Events.CropEvents
{
    /// <summary>
    /// Published with the crop aspect now in force.
    /// </summary>
    public class CropModeChangedEvent : PubSubEvent<CropMode>
    {
    }
}
