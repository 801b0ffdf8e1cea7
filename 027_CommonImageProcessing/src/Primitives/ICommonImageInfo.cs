using System;

namespace Common.ImageProcessing.Primitives
{
    /// <summary>
    /// An image the engine rendered: the part of the image it shows (in image pixels); disposing
    /// it releases its pixels.
    /// </summary>
    public interface ICommonImageInfo : IDisposable
    {
        IntRect GetRenderRect();
    }
}
