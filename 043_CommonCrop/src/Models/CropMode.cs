namespace Common.Crop.Models
{
    /// <summary>
    /// A crop aspect and, for a custom one, its width-to-height ratio (NaN when none is given).
    /// </summary>
    public class CropMode
    {
        public CropMode(CropModeEnum mode, double ratioWidth, double ratioHeight)
        {
            Mode = mode;
            RatioWidth = ratioWidth;
            RatioHeight = ratioHeight;
        }

        public CropModeEnum Mode { get; }

        public double RatioWidth { get; }

        public double RatioHeight { get; }
    }
}
