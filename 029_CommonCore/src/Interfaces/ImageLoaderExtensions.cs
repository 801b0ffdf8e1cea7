using System;
using System.Threading;
using Common.Core.DataModels;
using Common.ImageProcessing.Primitives;
using Common.Infrastructure.Logics.Loggers;
using CyraTo;

namespace Common.Core.Interfaces
{
    public static class ImageLoaderExtensions
    {
        /// <summary>
        /// Loads the image and answers with the reader's code: IR_OK with the image, or IR_Error
        /// when the loader gives no image or fails (cancellation still throws).
        /// </summary>
        public static OpenImageResult OpenImage(this IImageLoader loader, string path, string imageGuid, IntSize size, CancellationToken cancellationToken, bool isRawDevelopApply, bool isPreview, bool isFastRawPreview, long loaderId)
        {
            try
            {
                IMiplImage image = loader.LoadImage(path, imageGuid, size, cancellationToken, isRawDevelopApply, isPreview, isFastRawPreview, loaderId);
                return new OpenImageResult(image != null ? MiplReaderErrorCode.IR_OK : MiplReaderErrorCode.IR_Error, image);
            }
            catch (Exception exception) when (exception is not OperationCanceledException)
            {
                Log.Warning(exception);
                return new OpenImageResult(MiplReaderErrorCode.IR_Error, null);
            }
        }
    }
}
