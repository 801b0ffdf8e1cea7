// Stand-in for an image of the native image engine "mipl" (not rebuilt here), written from the
// callers in 017_FenteNoCore.
using Common.Core.DataModels;
using ImageProcessing;

namespace CyraTo
{
    /// <summary>
    /// An image the engine has decoded in full.
    /// </summary>
    internal sealed class MiplImage : IMiplImage
    {
        public MiplImage(EngineImage image)
        {
            Image = image;
        }

        public EngineImage Image { get; }

        public int GetLoadState() => (int)ImageLoadState.Full;
    }
}
