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
    }
}
