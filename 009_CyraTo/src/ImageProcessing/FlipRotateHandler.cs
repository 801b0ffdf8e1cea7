using Common.ImageProcessing.Base;

namespace ImageProcessing
{
    public class FlipRotateHandler : IFlipRotateHandler
    {
    }
}
