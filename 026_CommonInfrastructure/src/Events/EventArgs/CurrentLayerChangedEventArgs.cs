using Common.Infrastructure.ImageProcessing.Layers;

namespace Common.Infrastructure.Events.EventArgs
{
    /// <summary>
    /// The layer that was current and the one that is current now.
    /// </summary>
    public class CurrentLayerChangedEventArgs
    {
        public ILayerModel PreviousLayer { get; set; }

        public ILayerModel CurrentLayer { get; set; }
    }
}
