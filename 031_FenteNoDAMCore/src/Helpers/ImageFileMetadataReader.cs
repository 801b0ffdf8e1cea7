/*
 * Reads an image or video file's metadata with MetadataExtractor and turns it into what the
 * catalog keeps. Each public method first parses the file into directories through
 * ReadDirectories, which gives an empty list for a file it cannot read. The callers then fall back
 * to defaults instead of failing. ReadImageInfo takes the largest width and height any directory
 * reports and the EXIF original time, ReadAttributes maps EXIF tags into an ImageAttributesModel,
 * and ReadVideoDuration looks for a duration tag. Numbers go through TryGetNumber, which never
 * accepts strings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MetadataExtractor;
using MetadataExtractor.Formats.Exif;
using FenteNo.DAM.Core.Enums;
using FenteNo.DAM.Core.Models;

namespace FenteNo.DAM.Core.Helpers
{
    /// <summary>
    /// Reads what the catalog keeps of an image or video file: its size in pixels, when it was
    /// taken (else when the file was last written) and, for a video, how long it runs.
    /// </summary>
    public static class ImageFileMetadataReader
    {
        /// <summary>
        /// Tag names that count as a width in any directory; the largest match wins, since one file
        /// can report both a small thumbnail and the full image.
        /// </summary>
        private static readonly string[] WidthTagNames = { "Image Width", "Exif Image Width", "Width" };
        private static readonly string[] HeightTagNames = { "Image Height", "Exif Image Height", "Height" };

        public static (int Width, int Height, DateTime CaptureTime) ReadImageInfo(string path)
        {
            // The last write time stands in when no EXIF original time is found, which includes a
            // file that could not be parsed.
            DateTime captureTime = File.GetLastWriteTime(path);
            IReadOnlyList<MetadataExtractor.Directory> directories = ReadDirectories(path);
            ExifSubIfdDirectory exif = directories.OfType<ExifSubIfdDirectory>().FirstOrDefault();
            if (exif != null && exif.TryGetDateTime(ExifDirectoryBase.TagDateTimeOriginal, out DateTime taken))
            {
                captureTime = taken;
            }

            // With no matching tags both sizes come out as 0, as for a file ReadDirectories could
            // not parse.
            return (GetLargest(directories, WidthTagNames), GetLargest(directories, HeightTagNames), captureTime);
        }

        /// <summary>
        /// The camera, lens and exposure that the image's EXIF tells; empty values for a file
        /// without EXIF.
        /// </summary>
        public static ImageAttributesModel ReadAttributes(string path, DateTime captureTime)
        {
            // The file is parsed again here, since nothing is kept from ReadImageInfo; the given
            // capture time is stored as is.
            IReadOnlyList<MetadataExtractor.Directory> directories = ReadDirectories(path);
            ExifIfd0Directory ifd0 = directories.OfType<ExifIfd0Directory>().FirstOrDefault();
            ExifSubIfdDirectory exif = directories.OfType<ExifSubIfdDirectory>().FirstOrDefault();
            // Element 0 of the lens specification becomes the minimum focal length and element 1
            // the maximum; a shorter or missing array leaves 0.
            Rational[] lensSpecification = exif?.GetRationalArray(ExifDirectoryBase.TagLensSpecification);
            // A missing tag gives 0, which maps to UndefinedLightSource; a value of 10 maps to
            // Cloudy.
            int lightSource = (int)GetFloat(exif, ExifDirectoryBase.TagWhiteBalance, 0);
            return new ImageAttributesModel
            {
                CaptureTime = captureTime,
                CameraName = ifd0?.GetString(ExifDirectoryBase.TagMake)?.Trim() ?? string.Empty,
                CameraModel = ifd0?.GetString(ExifDirectoryBase.TagModel)?.Trim() ?? string.Empty,
                LensMaker = exif?.GetString(ExifDirectoryBase.TagLensMake)?.Trim() ?? string.Empty,
                LensPrettyName = exif?.GetString(ExifDirectoryBase.TagLensModel)?.Trim() ?? string.Empty,
                MinFocalLength = lensSpecification?.Length > 0 ? lensSpecification[0].ToSingle() : 0,
                MaxFocalLength = lensSpecification?.Length > 1 ? lensSpecification[1].ToSingle() : 0,
                FocalLength = GetFloat(exif, ExifDirectoryBase.TagFocalLength, 0),
                ISO = GetFloat(exif, ExifDirectoryBase.TagIsoEquivalent, 0),
                Aperture = GetFloat(exif, ExifDirectoryBase.TagFNumber, 0),
                ShutterSpeed = GetFloat(exif, ExifDirectoryBase.TagExposureTime, 0),
                ExposureValue = GetFloat(exif, ExifDirectoryBase.TagExposureBias, ImageAttributesModel.NoExposureValue),
                WhiteBalance = lightSource,
                MeteringMode = (int)GetFloat(exif, ExifDirectoryBase.TagMeteringMode, 0),
                WhiteBalanceIconType = GetWhiteBalanceIconType(lightSource),
            };
        }

        /// <summary>
        /// The icon of the EXIF light source code: the daylight, fluorescent and tungsten kinds
        /// share their icon; an unknown or other source has none of its own.
        /// </summary>
        private static WhiteBalanceIconTypeEnum GetWhiteBalanceIconType(int lightSource) => lightSource switch
        {
            1 or 9 or (>= 18 and <= 23) => WhiteBalanceIconTypeEnum.Daylight,
            2 or (>= 12 and <= 16) => WhiteBalanceIconTypeEnum.Fluorescent,
            3 or 17 or 24 => WhiteBalanceIconTypeEnum.Tungsten,
            4 => WhiteBalanceIconTypeEnum.Flash,
            10 => WhiteBalanceIconTypeEnum.Cloudy,
            11 => WhiteBalanceIconTypeEnum.Shade,
            _ => WhiteBalanceIconTypeEnum.UndefinedLightSource,
        };

        /// <summary>
        /// Gives the fallback when the directory is null, the tag is absent or its value is not
        /// numeric; ExposureValue passes NoExposureValue so a real 0 EV stays distinct from a
        /// missing one.
        /// </summary>
        private static float GetFloat(MetadataExtractor.Directory directory, int tag, float missing)
        {
            object value = directory?.GetObject(tag);
            return value != null && TryGetNumber(value, out double number) ? (float)number : missing;
        }

        /// <summary>
        /// The video's running time from its movie header; zero when the file tells none.
        /// </summary>
        public static TimeSpan ReadVideoDuration(string path)
        {
            // Directories are tried in file order, and the first one that yields a duration wins.
            foreach (MetadataExtractor.Directory directory in ReadDirectories(path))
            {
                Tag durationTag = directory.Tags.FirstOrDefault(tag => tag.Name == "Duration");
                object duration = durationTag == null ? null : directory.GetObject(durationTag.Type);
                // A value the library already decoded to a TimeSpan is used directly.
                if (duration is TimeSpan timeSpan)
                {
                    return timeSpan;
                }

                Tag scaleTag = directory.Tags.FirstOrDefault(tag => tag.Name.EndsWith("Time Scale", StringComparison.Ordinal));
                // Otherwise a raw count is divided by the same directory's time scale: 90000 units
                // at a scale of 600 give 150 seconds. A scale of 0 or less is skipped so there is
                // no division by it.
                if (duration != null && scaleTag != null && TryGetNumber(directory.GetObject(scaleTag.Type), out double scale) && scale > 0
                    && TryGetNumber(duration, out double units))
                {
                    return TimeSpan.FromSeconds(units / scale);
                }
            }

            // Also the result for an unreadable file, because ReadDirectories then yields no
            // directories.
            return TimeSpan.Zero;
        }

        private static IReadOnlyList<MetadataExtractor.Directory> ReadDirectories(string path)
        {
            try
            {
                // Only parse, I/O and access errors are caught; any other exception reaches the
                // caller.
                return ImageMetadataReader.ReadMetadata(path);
            }
            catch (Exception exception) when (exception is ImageProcessingException or IOException or UnauthorizedAccessException)
            {
                return Array.Empty<MetadataExtractor.Directory>();
            }
        }

        /// <summary>
        /// Checks every tag with a listed name in all directories: a 160-wide thumbnail and a
        /// 6000-wide image give 6000. Values of 0 or below never beat the starting 0.
        /// </summary>
        private static int GetLargest(IEnumerable<MetadataExtractor.Directory> directories, string[] tagNames)
        {
            double largest = 0;
            foreach (MetadataExtractor.Directory directory in directories)
            {
                foreach (Tag tag in directory.Tags.Where(tag => tagNames.Contains(tag.Name)))
                {
                    if (TryGetNumber(directory.GetObject(tag.Type), out double value))
                    {
                        largest = Math.Max(largest, value);
                    }
                }
            }

            return (int)largest;
        }

        private static bool TryGetNumber(object value, out double number)
        {
            switch (value)
            {
                // Strings are excluded because they are IConvertible as well, and turning text
                // into a double would parse it or throw.
                case IConvertible convertible when value is not string:
                    number = convertible.ToDouble(null);
                    return true;
                case Rational rational:
                    number = rational.ToDouble();
                    return true;
                // Null, strings, arrays and any other objects report false with 0.
                default:
                    number = 0;
                    return false;
            }
        }
    }
}
