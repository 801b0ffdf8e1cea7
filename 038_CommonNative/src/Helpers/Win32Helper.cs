using System.Runtime.InteropServices;
using Common.Native.Helpers.Types;

namespace Common.Native.Helpers
{
    /// <summary>
    /// Win32 calls the UI needs.
    /// </summary>
    public static class Win32Helper
    {
        /// <summary>
        /// The cursor's position on the screen; false when Windows cannot tell it.
        /// </summary>
        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool GetCursorPos(out POINT point);
    }
}
