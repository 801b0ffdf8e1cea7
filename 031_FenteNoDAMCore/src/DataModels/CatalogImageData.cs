using System.Collections.Generic;
using System;
using Common.ImageProcessing.Primitives;
using FenteNo.DAM.Infrastructure.Enums;

namespace FenteNo.DAM.Core.DataModels
{
    /// <summary>
    /// One image of a catalog as it is kept in the catalog file. Times are Unix seconds.
    /// </summary>
    public class CatalogImageData
    {
        public string Guid { get; set; }

        public string Path { get; set; }

        public long FolderId { get; set; }

        public long ImportId { get; set; }

        public int Rating { get; set; }

        public ImageFlagType Flag { get; set; }

        public ImageColorType Color { get; set; }

        public DateTime CaptureTime { get; set; }

        public long AddedTime { get; set; }

        public long EditTime { get; set; }

        public long DeletionTime { get; set; }

        public long FileSize { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }

        public bool IsRaw { get; set; }

        public bool IsVideo { get; set; }

        public double VideoDurationSeconds { get; set; }

        public bool IsInTrash { get; set; }

        public bool IsOpened { get; set; }

        public bool IsMetadataRead { get; set; }

        public int TutorialId { get; set; }

        /// <summary>
        /// How the image is turned and mirrored to be shown and exported.
        /// </summary>
        public ImageOrientationEnum Orientation { get; set; }

        /// <summary>
        /// The hash of the image's current edit state; empty while the image is as shot.
        /// </summary>
        public string StateHash { get; set; } = string.Empty;

        /// <summary>
        /// The files that the current edit state uses.
        /// </summary>
        public List<string> StateResources { get; set; } = new List<string>();
    }
}
