using System;
using System.Globalization;
using FenteNo.DAM.Core.Enums;

namespace FenteNo.DAM.Core.Models
{
    /// <summary>
    /// What an image's EXIF tells of how it was taken: the camera and lens, the exposure
    /// (ISO, aperture, shutter speed, exposure compensation, focal length), the light source and
    /// metering mode, and when. A value the file does not tell is empty text, 0, or -999 for
    /// the exposure compensation.
    /// </summary>
    public class ImageAttributesModel
    {
        public const float NoExposureValue = -999;

        public DateTime CaptureTime { get; init; }

        public string CameraName { get; init; } = string.Empty;

        public string CameraModel { get; init; } = string.Empty;

        public string LensMaker { get; init; } = string.Empty;

        public string LensPrettyName { get; init; } = string.Empty;

        public float MinFocalLength { get; init; }

        public float MaxFocalLength { get; init; }

        public float FocalLength { get; init; }

        public float ISO { get; init; }

        public float Aperture { get; init; }

        /// <summary>
        /// The exposure time in seconds.
        /// </summary>
        public double ShutterSpeed { get; init; }

        public float ExposureValue { get; init; } = NoExposureValue;

        /// <summary>
        /// The EXIF light source code (0 when unknown).
        /// </summary>
        public int WhiteBalance { get; init; }

        /// <summary>
        /// The EXIF metering mode code (0 when unknown).
        /// </summary>
        public int MeteringMode { get; init; }

        public WhiteBalanceIconTypeEnum WhiteBalanceIconType { get; init; } = WhiteBalanceIconTypeEnum.UndefinedLightSource;

        public string GetImageDateTime(string format) => CaptureTime.ToString(format, CultureInfo.CurrentCulture);
    }
}
