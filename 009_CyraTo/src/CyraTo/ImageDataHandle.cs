/*
 * Holds a native image-data object in a SafeHandle, frees it through NativeImageData.del when
 * released and keeps any GC memory pressure in step. op_MemberSelection reinterprets the stored
 * pointer as a NativeImageSource and returns its NativeImage. MiplImageData reads width, height
 * and data size through it.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using Microsoft.Win32.SafeHandles;
using mipl;
using std;

namespace CyraTo;

public class ImageDataHandle : SafeHandleZeroOrMinusOneIsInvalid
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
            // RemoveGCPressure zeroes _gcPressure after withdrawing it, so the amount is returned
            // to the GC only once.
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
    public unsafe ImageDataHandle()
        : base(true)
    {
        pPtr = null;
        _gcPressure = 0;
    }

    public unsafe ImageDataHandle(std.NativeImageData* pointer) : base(true) => SetHandle((IntPtr)(pPtr = pointer));

    public void SetGCPressure(ulong gcPressure)
    {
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
        // Keeps the handle reachable until the native getter has returned, so finalization cannot
        // delete the object mid-call.
        GC.KeepAlive(this);
        return image;
    }
}
