using System.Threading;
using Common.Core.DataModels;
using Common.ImageProcessing.Primitives;
using CyraTo;

namespace Common.Core.Interfaces
{
    public interface IImageLoader
    {
        /// <summary>
        /// loaderId defaults to -1; isPreview and isFastRawPreview default to false.
        /// </summary>
        IMiplImage LoadImage(string path, string imageGuid, IntSize size, CancellationToken cancellationToken, bool isRawDevelopApply, bool isPreview = false, bool isFastRawPreview = false, long loaderId = -1);

        ImageInfo CreateImageInfo(IMiplImage image, string path, CancellationToken token);
    }
}
