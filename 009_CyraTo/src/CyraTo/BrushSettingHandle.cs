/*
 * Wraps a native brush setting pointer in a SafeHandle, so it is deleted once, through
 * NativeMethods, when the handle is released. It also tracks an optional memory pressure amount
 * that is removed at the same time. op_MemberSelection gives the brush setting the pointer holds.
 */
using System;
using System.Security;
using Microsoft.Win32.SafeHandles;

namespace CyraTo
{
    public class BrushSettingHandle : SafeHandleZeroOrMinusOneIsInvalid
    {
        protected unsafe std.BrushSettingPointer* pPtr;
        protected ulong _gcPressure;

        [SecurityTreatAsSafe]
        [SecurityCritical]
        public unsafe BrushSettingHandle() : base(true)
        {
            pPtr = null;
            _gcPressure = 0;
        }

        public unsafe BrushSettingHandle(std.BrushSettingPointer* pointer) : base(true) => SetHandle((IntPtr)(pPtr = pointer));

        [SecurityCritical]
        protected override unsafe bool ReleaseHandle()
        {
            if (!IsInvalid)
            {
                std.BrushSettingPointer* pointer = pPtr;
                if (pointer != null)
                    NativeMethods.DeleteBrushSettingPointer(pointer, 1u);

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
            // Earlier pressure is removed first, so only the newest amount stays registered with
            // the GC.
            RemoveGCPressure();
            _gcPressure = gcPressure;
            if (gcPressure > 0)
                GC.AddMemoryPressure((long)gcPressure);

            GC.KeepAlive(this);
        }

        [SecurityCritical]
        public unsafe mipl.BrushSetting* op_MemberSelection()
        {
            // KeepAlive stops finalization from deleting the pointer before the native call
            // returns. The returned pointer stays usable only while this handle is not yet
            // released.
            mipl.BrushSetting* result = NativeMethods.GetBrushSetting((std.BrushSettingPointerBase*)pPtr);
            GC.KeepAlive(this);
            return result;
        }
    }
}
