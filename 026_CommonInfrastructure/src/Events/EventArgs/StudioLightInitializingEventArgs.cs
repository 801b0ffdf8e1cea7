using System.Collections.Generic;
using Common.Infrastructure.Interfaces;

namespace Common.Infrastructure.Events.EventArgs
{
    /// <summary>
    /// All the lights of the photo, hidden ones included, to show afresh.
    /// </summary>
    public class StudioLightInitializingEventArgs
    {
        public IEnumerable<IStudioLightSpot> LightSpots { get; set; }
    }
}
