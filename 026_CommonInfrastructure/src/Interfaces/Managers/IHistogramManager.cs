using System;

namespace Common.Infrastructure.Interfaces.Managers
{
    /// <summary>
    /// Keeps the histogram generator of the image last rendered in the editor and tells when it
    /// changes; null while no image is shown.
    /// </summary>
    public interface IHistogramManager
    {
        IHistogramGenerator HistogramGenerator { get; }

        event Action<IHistogramGenerator> HistogramGeneratorChanged;
    }
}
