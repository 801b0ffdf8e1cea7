/*
 * Uses the same release and GC-pressure scheme as the other native handles: ReleaseHandle deletes
 * the NativeImageData through pPtr, clears the handle and withdraws reported pressure. The class
 * has only a parameterless constructor, which leaves pPtr null and the handle zero. The base class
 * counts that handle as invalid, so release skips deletion. op_MemberSelection reads the image by
 * reinterpreting pPtr as a NativeImageSource.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using Microsoft.Win32.SafeHandles;
using mipl;
using std;

namespace ImageProcessing;

public class PixelBufferHandle : SafeHandleZeroOrMinusOneIsInvalid
{
    protected unsafe std.NativeImageData* pPtr;
    protected ulong _gcPressure;

    [return: MarshalAs(UnmanagedType.U1)]
    [SecurityCritical]
    protected unsafe override bool ReleaseHandle()
    {
        if (!IsInvalid)
        {
            std.NativeImageData* local_pPtr = pPtr;
            if (local_pPtr is not null)
                NativeImageData.del(local_pPtr);
            handle = IntPtr.Zero;
            RemoveGCPressure();
        }

        return true;
    }

    [SecurityCritical]
    protected void RemoveGCPressure()
    {
        ulong gcPressure = _gcPressure;
        if (gcPressure > 0)
            GC.RemoveMemoryPressure((long)gcPressure);
        _gcPressure = 0;
    }

    [SecurityTreatAsSafe]
    [SecurityCritical]
    public unsafe PixelBufferHandle()
        : base(true)
    {
        pPtr = null;
        _gcPressure = 0;
    }

    public void SetGCPressure(ulong gcPressure)
    {
        // Replaces rather than adds to the earlier amount: 500 followed by 200 leaves 200
        // reported.
        RemoveGCPressure();
        _gcPressure = gcPressure;
        if (gcPressure > 0)
            GC.AddMemoryPressure((long)gcPressure);
        GC.KeepAlive(this);
    }

    [SpecialName]
    [SecurityCritical]
    public unsafe mipl.NativeImage* op_MemberSelection()
    {
        mipl.NativeImage* image = NativeImageSource.get((std.NativeImageSource*)pPtr);
        GC.KeepAlive(this);
        return image;
    }
}
