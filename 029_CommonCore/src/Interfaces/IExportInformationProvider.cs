using System;
using Common.ImageProcessing.Primitives;

namespace Common.Core.Interfaces
{
    /// <summary>
    /// What the export knows of an image before it is rendered: its file, size, orientation and
    /// rating.
    /// </summary>
    public interface IExportInformationProvider : IDisposable
    {
        string OriginalImageGuid { get; }

        string OriginalImagePath { get; }

        /// <summary>
        /// The file name the export starts from.
        /// </summary>
        string ExportFileName { get; }

        int OriginalImageWidth { get; }

        int OriginalImageHeight { get; }

        /// <summary>
        /// How the image is flipped and rotated in the gallery.
        /// </summary>
        ImageOrientationEnum FlipRotateInfo { get; }

        int Rating { get; }
    }
}
