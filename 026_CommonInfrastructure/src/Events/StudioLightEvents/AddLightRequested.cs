using System.Windows;
using Prism.Events;

namespace Common.Infrastructure.Events.StudioLightEvents
{
    /// <summary>
    /// A light is asked for at this place on the image (0..1).
    /// </summary>
    public class AddLightRequested : PubSubEvent<Point>
    {
    }
}
