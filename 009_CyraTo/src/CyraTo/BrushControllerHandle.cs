/*
 * Owns one native brush controller pointer and deletes it through NativeMethods when SafeHandle
 * releases it. It can also report an unmanaged size to the garbage collector as memory pressure.
 * op_MemberSelection reads the controller out of that pointer.
 */
using System;
using System.Security;
using Microsoft.Win32.SafeHandles;

namespace CyraTo
{
    public class BrushControllerHandle : SafeHandleZeroOrMinusOneIsInvalid
    {
        protected unsafe std.BrushControllerPointer* pPtr;
        protected ulong _gcPressure;

        [SecurityTreatAsSafe]
        [SecurityCritical]
        public unsafe BrushControllerHandle() : base(true)
        {
            pPtr = null;
            _gcPressure = 0;
        }

        /// <summary>
        /// SetHandle makes the handle valid for any pointer except zero or minus one. The
        /// parameterless constructor leaves it at zero, so nothing is ever released for it.
        /// </summary>
        public unsafe BrushControllerHandle(std.BrushControllerPointer* pointer) : base(true) => SetHandle((IntPtr)(pPtr = pointer));

        [SecurityCritical]
        protected override unsafe bool ReleaseHandle()
        {
            if (!IsInvalid)
            {
                std.BrushControllerPointer* pointer = pPtr;
                if (pointer != null)
                    NativeMethods.DeleteBrushControllerPointer(pointer, 1u);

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

        /// <summary>
        /// Replaces earlier pressure rather than adding to it: calling with 100 and then 40 leaves
        /// 40 registered, and ReleaseHandle removes whatever remains.
        /// </summary>
        public void SetGCPressure(ulong gcPressure)
        {
            RemoveGCPressure();
            _gcPressure = gcPressure;
            if (gcPressure > 0)
                GC.AddMemoryPressure((long)gcPressure);

            GC.KeepAlive(this);
        }

        [SecurityCritical]
        public unsafe mipl.BrushController* op_MemberSelection()
        {
            mipl.BrushController* result = NativeMethods.GetBrushController((std.BrushControllerPointerBase*)pPtr);
            GC.KeepAlive(this);
            return result;
        }
    }
}
