/*
 * Owns one native profile-file object through the SafeHandle lifecycle, so the runtime frees it at
 * most once. The pointer constructor records the same address in pPtr and as the handle.
 * ReleaseHandle deletes the object through pPtr, zeroes the handle and withdraws any memory
 * pressure that SetGCPressure reported to the GC.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using Microsoft.Win32.SafeHandles;
using mipl;
using std;

namespace CyraTo;

public class ColorProfileFileHandle : SafeHandleZeroOrMinusOneIsInvalid
{
    protected unsafe std.NativeProfileFile* pPtr;
    protected ulong _gcPressure;

    [return: MarshalAs(UnmanagedType.U1)]
    [SecurityCritical]
    protected unsafe override bool ReleaseHandle()
    {
        if (!IsInvalid)
        {
            std.NativeProfileFile* local_pPtr = pPtr;
            if (local_pPtr is not null)
                NativeProfileFile.del(local_pPtr);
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
    public unsafe ColorProfileFileHandle()
        : base(true)
    {
        pPtr = null;
        _gcPressure = 0;
    }

    /// <summary>
    /// Assigning pPtr inside the SetHandle argument keeps both copies equal. A null pointer leaves
    /// the handle at zero, which the base class treats as invalid.
    /// </summary>
    public unsafe ColorProfileFileHandle(std.NativeProfileFile* pointer) : base(true) => SetHandle((IntPtr)(pPtr = pointer));

    public void SetGCPressure(ulong gcPressure)
    {
        RemoveGCPressure();
        _gcPressure = gcPressure;
        if (gcPressure > 0)
            GC.AddMemoryPressure((long)gcPressure);
        GC.KeepAlive(this);
    }
}
