/*
 * Owns a native mask preview object and frees it through NativeMethods.DeleteMaskPreview when the
 * SafeHandle is released, removing any GC memory pressure registered with SetGCPressure.
 * op_MemberSelection returns the preview's image as a native image base pointer.
 */
using System;
using System.Security;
using Microsoft.Win32.SafeHandles;

namespace CyraTo
{
    public class MaskDataHandle : SafeHandleZeroOrMinusOneIsInvalid
    {
        protected unsafe std.NativeMaskPreview* pPtr;
        protected ulong _gcPressure;

        [SecurityCritical]
        [SecurityTreatAsSafe]
        public unsafe MaskDataHandle() : base(true)
        {
            pPtr = null;
            _gcPressure = 0;
        }

        public unsafe MaskDataHandle(std.NativeMaskPreview* pointer) : base(true) => SetHandle((IntPtr)(pPtr = pointer));

        [SecurityCritical]
        protected override unsafe bool ReleaseHandle()
        {
            // Runs only for a handle built from a non-null pointer. Afterwards handle is zero, so
            // IsInvalid stays true and the preview is not deleted twice.
            if (!IsInvalid)
            {
                std.NativeMaskPreview* pointer = pPtr;
                if (pointer != null)
                    NativeMethods.DeleteMaskPreview(pointer, 1u);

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

            GC.KeepAlive(this);
        }

        [SecurityCritical]
        public unsafe mipl.NativeImageBase* op_MemberSelection()
        {
            // The caller must keep this handle alive while using the returned image pointer,
            // because release deletes the preview it came from.
            mipl.NativeImageBase* result = NativeMethods.GetMaskPreviewImage((std.NativeMaskPreviewBase*)pPtr);
            GC.KeepAlive(this);
            return result;
        }
    }
}
