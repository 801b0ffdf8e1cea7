/*
 * Presents a native image held by an ImageDataHandle as IMiplImageData. Width, height and byte
 * count are read live from the native image on each call, through op_MemberSelection and its
 * pointer getters, by dereferencing element zero. The requested size instead comes from the
 * managed _requestedSize field. VisualWidth and VisualHeight read the same values as GetWidth and
 * GetHeight, only cast to uint. Each getter ends with GC.KeepAlive(this) so the wrapper, and
 * through it the handle, stays alive until the native read finishes.
 */
using std;
using System;
using System.Runtime.InteropServices;
using Common.ImageProcessing.Primitives;

namespace CyraTo;

public partial class MiplImageData : IMiplImageData, ICommonImage
{
    private readonly ImageDataHandle _imageData;
    private IResultFactory _factory;
    private IConvertImageHelper _helper;

    private IntSize _requestedSize;

    public virtual unsafe int GetWidth()
    {
        int result = _imageData.op_MemberSelection()->GetWidthPtr()[0];
        GC.KeepAlive(this);
        return result;
    }

    public virtual unsafe int GetHeight()
    {
        int result = _imageData.op_MemberSelection()->GetHeightPtr()[0];
        GC.KeepAlive(this);
        return result;
    }

    public virtual uint RequestedImageWidth()
    {
        int width = _requestedSize.Width;
        GC.KeepAlive(this);
        // The cast reinterprets the int bits, so a width of -1 would come back as 4294967295.
        return (uint)width;
    }

    public virtual uint RequestedImageHeight()
    {
        int height = _requestedSize.Height;
        GC.KeepAlive(this);
        return (uint)height;
    }

    public virtual unsafe uint VisualWidth()
    {
        int result = _imageData.op_MemberSelection()->GetWidthPtr()[0];
        GC.KeepAlive(this);
        return (uint)result;
    }

    public virtual unsafe uint VisualHeight()
    {
        int result = _imageData.op_MemberSelection()->GetHeightPtr()[0];
        GC.KeepAlive(this);
        return (uint)result;
    }

    public virtual unsafe uint GetBytesCount()
    {
        uint result = (uint)_imageData.op_MemberSelection()->GetDataSizePtr()[0];
        GC.KeepAlive(this);
        return result;
    }

    public virtual MiplGLTextureFormat GetDataFormat()
    {
        // The format is fixed here, not read from the native image.
        return MiplGLTextureFormat.RGB32F;
    }

    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            try
            {
                ReleaseManagedResources();
            }
            finally
            {
                _imageData.Dispose();
            }
        }
    }

    public void Dispose()
    {
        Dispose(disposing: true);
        GC.SuppressFinalize(this);
        GC.KeepAlive(this);
    }
}
