using Prism.Events;

namespace Common.Crop.Models
{
    /// <summary>
    /// Published when the image was flipped or rotated, which counts as a crop change.
    /// </summary>
    public class FlipRotateChanged : PubSubEvent<object>
    {
    }
}
