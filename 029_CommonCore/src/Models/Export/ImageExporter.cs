using System;
using System.IO;
using System.Threading;
using Common.Core.Interfaces;
using Common.Files.Export;
using Common.ImageProcessing.Primitives;
using Common.Infrastructure.DataModels.Export.Enums;
using Common.Infrastructure.Interfaces;

namespace Common.Core.Models.Export
{
    /// <summary>
    /// Writes what the composer rendered for an export to the file its parameters name, and puts
    /// the image's orientation into a DNG the composer wrote.
    /// </summary>
    public class ImageExporter
    {
        private const ushort OrientationTag = 274;
        private const ushort ShortType = 3;

        private readonly IApplicationInfo _applicationInfo;
        private readonly IImageWriterWrapper _imageWriter;

        public ImageExporter(IApplicationInfo applicationInfo, IImageWriterWrapper imageWriter)
        {
            _applicationInfo = applicationInfo;
            _imageWriter = imageWriter;
        }

        /// <summary>
        /// Writes the rendered image in the parameters' format, creating the folder if need be.
        /// A DNG is not written here: the composer writes it from the whole image.
        /// </summary>
        public void Export(IExportImageInfo exportImageInfo, ExportParameters parameters, CancellationToken token)
        {
            ArgumentNullException.ThrowIfNull(exportImageInfo);
            ArgumentNullException.ThrowIfNull(parameters);
            ArgumentException.ThrowIfNullOrEmpty(parameters.ExportFilePath, nameof(parameters.ExportFilePath));
            if (parameters.FileFormat == FileFormats.DNG)
                throw new NotSupportedException("A DNG file is written by the composer, not from a rendered image.");

            token.ThrowIfCancellationRequested();
            ICommonImageInfo image = exportImageInfo.GetExportedImage() ?? throw new InvalidOperationException("The composer rendered no image for the export.");
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(parameters.ExportFilePath)));
            _imageWriter.WriteImage(image, parameters.ExportFilePath, parameters.Quality, parameters.BitDepth, parameters.FlipRotateInfo, _applicationInfo?.AppName);
        }

        /// <summary>
        /// Sets the orientation of the DNG at the parameters' path to the image's flip and
        /// rotation in the gallery.
        /// </summary>
        public void SetExifToDNGFile(ExportParameters parameters)
        {
            ArgumentNullException.ThrowIfNull(parameters);
            byte[] bytes = File.ReadAllBytes(parameters.ExportFilePath);
            if (bytes.Length < 8 || bytes[0] != 'I' || bytes[1] != 'I' || BitConverter.ToUInt16(bytes, 2) != 42)
                throw new InvalidDataException($"'{parameters.ExportFilePath}' is not a little-endian TIFF/DNG file.");

            int directory = BitConverter.ToInt32(bytes, 4);
            int count = BitConverter.ToUInt16(bytes, directory);
            for (int entry = directory + 2; entry < directory + 2 + count * 12; entry += 12)
            {
                if (BitConverter.ToUInt16(bytes, entry) == OrientationTag && BitConverter.ToUInt16(bytes, entry + 2) == ShortType)
                {
                    // The tag counts from 1 (top left) in the enum's order.
                    BitConverter.GetBytes((ushort)((int)parameters.FlipRotateInfo + 1)).CopyTo(bytes, entry + 8);
                    File.WriteAllBytes(parameters.ExportFilePath, bytes);
                    return;
                }
            }
        }
    }
}
