/*
 * Disposable holders for color-related data. MiplColorProfile and ColorProfileData each own a
 * SafeHandle and dispose it when Dispose() is called. PixelRGBFloat stores three float channels,
 * and ColorData pairs a WPF Color with such a pixel. None of them declares a finalizer, so only
 * Dispose() drives Dispose(true). Without that call, the native memory waits for the SafeHandles'
 * own finalizers.
 */
using std;
using System;
using System.Runtime.InteropServices;
using System.Windows.Media;

namespace CyraTo;

public class MiplColorProfile : IDisposable
{
    private readonly ColorProfileHandle _miplProfile;

    private void ReleaseManagedResources()
    {
    }

    public void Dispose()
    {
        Dispose(disposing: true);
        GC.SuppressFinalize(this);
        GC.KeepAlive(this);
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
                // Runs in finally so the profile handle is released even when
                // ReleaseManagedResources throws. The null check tolerates a profile whose handle
                // was never set.
                _miplProfile?.Dispose();
            }
        }
    }
}

public class PixelRGBFloat : IDisposable
{
    public float R;
    public float G;
    public float B;

    public void Dispose()
    {
        Dispose(disposing: true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
    }
}

public class ColorData : IDisposable
{
    private Color _color;
    private PixelRGBFloat _pixel;

    public Color Color()
    {
        return _color;
    }

    public PixelRGBFloat Pixel()
    {
        return _pixel;
    }

    public ColorData(Color color)
    {
        _color = color;
    }

    public void Dispose()
    {
        Dispose(disposing: true);
        GC.SuppressFinalize(this);
        GC.KeepAlive(this);
    }

    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
    }
}

public class ColorProfileData : IDisposable
{
    public bool IsUseDefaultColorProfile;
    
    public readonly ColorProfileFileHandle FileData;
    public int FileDataLength;

    public void ReleaseManagedResources()
    {
    }

    public void Dispose()
    {
        Dispose(disposing: true);
        GC.SuppressFinalize(this);
        GC.KeepAlive(this);
    }

    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            // Only the file handle is released. IsUseDefaultColorProfile and FileDataLength are
            // plain values that need no cleanup.
            FileData?.Dispose();
        }
    }
}
