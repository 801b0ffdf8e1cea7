/*
 * Wraps a native color profile pointer in a SafeHandle so it is deleted once, when the handle is
 * disposed or finalized, and lets callers tell the GC how much unmanaged memory it holds. The
 * parameterless constructor leaves the handle at zero, which counts as invalid, so ReleaseHandle
 * skips deletion for it.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using Microsoft.Win32.SafeHandles;
using mipl;
using std;

namespace CyraTo
{
    public class ColorProfileHandle : SafeHandleZeroOrMinusOneIsInvalid
    {
        protected unsafe std.NativeColorProfile* pPtr;
        protected ulong _gcPressure;

        [SecurityCritical]
        [return: MarshalAs(UnmanagedType.U1)]
        protected unsafe override bool ReleaseHandle()
        {
            if (!IsInvalid)
            {
                std.NativeColorProfile* local_pPtr = pPtr;
                if (local_pPtr is not null)
                    NativeColorProfile.del(local_pPtr);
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
        public unsafe ColorProfileHandle()
            : base(true)
        {
            pPtr = null;
            _gcPressure = 0;
        }

        public unsafe ColorProfileHandle(std.NativeColorProfile* pointer) : base(true) => SetHandle((IntPtr)(pPtr = pointer));

        public void SetGCPressure(ulong gcPressure)
        {
            // Earlier pressure is removed before the new amount is added, so calling this with
            // 1000 and then 400 leaves 400 reported, not 1400.
            RemoveGCPressure();
            _gcPressure = gcPressure;
            if (gcPressure > 0)
                GC.AddMemoryPressure((long)gcPressure);
            GC.KeepAlive(this);
        }
    }
}
