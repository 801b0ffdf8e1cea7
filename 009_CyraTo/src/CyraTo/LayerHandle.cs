/*
 * Holds a native layer pointer as a SafeHandle. ReleaseHandle deletes it through NativeMethods and
 * removes any memory pressure set through SetGCPressure. This handle gives no accessor to the
 * object behind the pointer.
 */
using System;
using System.Security;
using Microsoft.Win32.SafeHandles;

namespace CyraTo
{
    public class LayerHandle : SafeHandleZeroOrMinusOneIsInvalid
    {
        protected unsafe std.LayerPointer* pPtr;
        protected ulong _gcPressure;

        [SecurityCritical]
        [SecurityTreatAsSafe]
        public unsafe LayerHandle() : base(true)
        {
            pPtr = null;
            _gcPressure = 0;
        }

        public unsafe LayerHandle(std.LayerPointer* pointer) : base(true) => SetHandle((IntPtr)(pPtr = pointer));

        [SecurityCritical]
        protected override unsafe bool ReleaseHandle()
        {
            if (!IsInvalid)
            {
                std.LayerPointer* pointer = pPtr;
                if (pointer != null)
                    NativeMethods.DeleteLayerPointer(pointer, 1u);

                handle = IntPtr.Zero;
                RemoveGCPressure();
            }

            return true;
        }

        [SecurityCritical]
        protected void RemoveGCPressure()
        {
            // Reads and then clears the stored amount, so a second call removes nothing more from
            // the GC.
            ulong pressure = _gcPressure;
            if (pressure > 0)
                GC.RemoveMemoryPressure((long)pressure);

            _gcPressure = 0;
        }

        public void SetGCPressure(ulong gcPressure)
        {
            RemoveGCPressure();
            _gcPressure = gcPressure;
            // Zero only clears the amount. Values above long.MaxValue turn negative in the cast,
            // and GC.AddMemoryPressure rejects them.
            if (gcPressure > 0)
                GC.AddMemoryPressure((long)gcPressure);

            GC.KeepAlive(this);
        }
    }
}
