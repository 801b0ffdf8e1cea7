using System;
using Common.ImageProcessing.Primitives;

namespace ImageProcessing
{
    /// <summary>
    /// What the composer rendered for an export: the image to write, which the exporter disposes
    /// once written.
    /// </summary>
    public class ExportImageInfo : IExportImageInfo
    {
        private readonly ICommonImageInfo _exportedImage;

        internal ExportImageInfo(ICommonImageInfo exportedImage)
        {
            _exportedImage = exportedImage ?? throw new ArgumentNullException(nameof(exportedImage));
        }

        public ICommonImageInfo GetExportedImage() => _exportedImage;
    }
}
