// Stand-in for the image reader of the native image engine "mipl" (not rebuilt here), written
// from the callers in 017_FenteNoCore.
using System.IO;
using System.Threading;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.ImageProcessing.Primitives;
using ImageProcessing;

namespace CyraTo
{
    /// <summary>
    /// Opens image files as engine images. It reads the one format the stand-in engine decodes
    /// (binary Netpbm), always in full and at the file's own size; any other file gives no image.
    /// As the program's image reader it cancels every load that has not yet read its file.
    /// </summary>
    public class MiplImageLoader : IImageLoader, IImageReaderWrapper
    {
        private CancellationTokenSource _allLoads = new CancellationTokenSource();

        public IMiplImage LoadImage(string path, string imageGuid, IntSize size, CancellationToken cancellationToken, bool isRawDevelopApply, bool isPreview = false, bool isFastRawPreview = false, long loaderId = -1)
        {
            cancellationToken.ThrowIfCancellationRequested();
            _allLoads.Token.ThrowIfCancellationRequested();
            EngineImage image = MiplApi.ReadImage(path);
            return image == null ? null : new MiplImage(image);
        }

        /// <summary>
        /// Loads started after this call read their files again.
        /// </summary>
        public void CancelAllLoads()
        {
            Interlocked.Exchange(ref _allLoads, new CancellationTokenSource()).Cancel();
        }

        public ImageInfo CreateImageInfo(IMiplImage image, string path, CancellationToken token) => new ImageInfo(new FileInfo(path));
    }
}
