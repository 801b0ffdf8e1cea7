/*
 * Wraps a native mask image pointer so that SafeHandle release deletes it once through
 * NativeMethods, along with removing any memory pressure the caller reported. op_MemberSelection
 * exposes the mipl.MaskImage the pointer refers to, which MiplMaskImage uses for its queries and
 * edits.
 */
using System;
using System.Security;
using Microsoft.Win32.SafeHandles;

namespace CyraTo
{
    public class MaskImageHandle : SafeHandleZeroOrMinusOneIsInvalid
    {
        protected unsafe std.MaskImagePointer* pPtr;
        protected ulong _gcPressure;

        [SecurityCritical]
        [SecurityTreatAsSafe]
        public unsafe MaskImageHandle() : base(true)
        {
            pPtr = null;
            _gcPressure = 0;
        }

        public unsafe MaskImageHandle(std.MaskImagePointer* pointer) : base(true) => SetHandle((IntPtr)(pPtr = pointer));

        [SecurityCritical]
        protected override unsafe bool ReleaseHandle()
        {
            // IsInvalid is true for zero or minus one, so a handle from the parameterless
            // constructor skips the delete.
            if (!IsInvalid)
            {
                std.MaskImagePointer* pointer = pPtr;
                if (pointer != null)
                    NativeMethods.DeleteMaskImagePointer(pointer, 1u);

                handle = IntPtr.Zero;
                RemoveGCPressure();
            }

            return true;
        }

        [SecurityCritical]
        protected void RemoveGCPressure()
        {
            ulong pressure = _gcPressure;
            if (pressure > 0)
                GC.RemoveMemoryPressure((long)pressure);

            _gcPressure = 0;
        }

        public void SetGCPressure(ulong gcPressure)
        {
            RemoveGCPressure();
            _gcPressure = gcPressure;
            if (gcPressure > 0)
                GC.AddMemoryPressure((long)gcPressure);

            // KeepAlive keeps this handle reachable until the pressure bookkeeping ends, so
            // release cannot run in between.
            GC.KeepAlive(this);
        }

        [SecurityCritical]
        public unsafe mipl.MaskImage* op_MemberSelection()
        {
            mipl.MaskImage* result = NativeMethods.GetMaskImageHandle((std.MaskImagePointerBase*)pPtr);
            GC.KeepAlive(this);
            return result;
        }
    }
}
