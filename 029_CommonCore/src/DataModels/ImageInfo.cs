using System.IO;

namespace Common.Core.DataModels
{
    /// <summary>
    /// The file an opened image came from.
    /// </summary>
    public class ImageInfo
    {
        public ImageInfo(FileInfo fileInfo)
        {
            FileInfo = fileInfo;
        }

        public FileInfo FileInfo { get; }

        /// <summary>
        /// The size of the image as the file holds it.
        /// </summary>
        public Common.ImageProcessing.Primitives.IntSize ImageSize { get; set; }

        /// <summary>
        /// The size of the image as it is now, cropped and turned.
        /// </summary>
        public Common.ImageProcessing.Primitives.IntSize CurrentImageSize { get; set; }
    }
}
