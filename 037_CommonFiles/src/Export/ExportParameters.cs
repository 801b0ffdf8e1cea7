using System;
using System.Drawing;
using System.IO;
using Common.ImageProcessing.Primitives;
using Common.Infrastructure.DataModels.Export.Enums;
using Newtonsoft.Json;

namespace Common.Files.Export
{
    /// <summary>
    /// How an image is exported: the file, its format and quality, the size it is rendered at and
    /// whether transparency is kept. The settings keep the last export's, less what belongs to one
    /// image.
    /// </summary>
    public class ExportParameters
    {
        public const int DefaultQuality = 90;

        /// <summary>
        /// Plug-in results go back to the host at full quality.
        /// </summary>
        public const int PluginQuality = 100;

        public string ExportFilePath { get; set; }

        public FileFormats FileFormat { get; set; } = FileFormats.JPEG;

        /// <summary>
        /// The JPEG quality, 1 to 100.
        /// </summary>
        public int Quality { get; set; } = DefaultQuality;

        /// <summary>
        /// The bits a sample of a TIFF file: 8, or 16 where the export asks for them.
        /// </summary>
        public int BitDepth { get; set; } = 8;

        public int Width { get; set; }

        public int Height { get; set; }

        public bool IsSaveTransparency { get; set; }

        /// <summary>
        /// The path of the image the export was made from.
        /// </summary>
        [JsonIgnore]
        public string FilePathOriginalMiddle { get; set; }

        [JsonIgnore]
        public ImageOrientationEnum FlipRotateInfo { get; set; }

        [JsonIgnore]
        public int Rating { get; set; }

        /// <summary>
        /// Only PNG and TIFF files keep transparency; other formats are rendered on white.
        /// </summary>
        public bool GetIsTransparencyForRenderExport()
        {
            return IsSaveTransparency && (FileFormat == FileFormats.PNG || FileFormat == FileFormats.TIFF);
        }

        public static string GetExtension(FileFormats fileFormat)
        {
            switch (fileFormat)
            {
                case FileFormats.PNG:
                    return ".png";
                case FileFormats.TIFF:
                    return ".tif";
                case FileFormats.DNG:
                    return ".dng";
                default:
                    return ".jpg";
            }
        }

        /// <summary>
        /// The user's pictures folder; the home folder where the system has none.
        /// </summary>
        public static string GetFallbackDirectory()
        {
            string pictures = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
            return string.IsNullOrEmpty(pictures) ? Environment.GetFolderPath(Environment.SpecialFolder.UserProfile) : pictures;
        }

        /// <summary>
        /// The parameters of a result for the host: the image's full size at full quality.
        /// </summary>
        public static ExportParameters GetPluginParameters(Size imageSize)
        {
            return new ExportParameters
            {
                Width = imageSize.Width,
                Height = imageSize.Height,
                Quality = PluginQuality,
                FileFormat = FileFormats.TIFF,
            };
        }

        /// <summary>
        /// The format of the file the host reads, by its extension; TIFF for any other.
        /// </summary>
        public static FileFormats GetPluginFileFormat(string filePath)
        {
            switch (Path.GetExtension(filePath)?.ToLowerInvariant())
            {
                case ".jpg":
                case ".jpeg":
                    return FileFormats.JPEG;
                case ".png":
                    return FileFormats.PNG;
                case ".dng":
                    return FileFormats.DNG;
                default:
                    return FileFormats.TIFF;
            }
        }
    }
}
