using System;
using Common.ImageProcessing.Primitives;

namespace CyraTo;

public partial class MiplImageData
{
    /// <summary>
    /// Takes ownership of the image data handle; Dispose frees it. The factory and the helper stay
    /// the caller's.
    /// </summary>
    public MiplImageData(ImageDataHandle imageData, IntSize requestedSize, IResultFactory factory, IConvertImageHelper helper)
    {
        _imageData = imageData ?? throw new ArgumentNullException(nameof(imageData));
        _requestedSize = requestedSize;
        _factory = factory;
        _helper = helper;
    }

    /// <summary>
    /// Drops the references to the factory and the helper without disposing them.
    /// </summary>
    protected virtual void ReleaseManagedResources()
    {
        _factory = null;
        _helper = null;
    }
}
