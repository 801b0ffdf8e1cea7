using Common.Infrastructure.Enums;
using Common.Infrastructure.Images;

namespace Common.Infrastructure.Interfaces.Managers
{
    /// <summary>
    /// Draws the histograms of one rendered image, for the histogram panel and as the curves
    /// panel's backdrop.
    /// </summary>
    public interface IHistogramGenerator
    {
        IImageControl CreateHistogram(HistogramEnum histogramType);

        IImageControl CreateCurvesHistogram(HistogramEnum histogramType);

        void UpdateHistogram(IImageControl histogramImage, HistogramEnum histogramType);
    }
}
