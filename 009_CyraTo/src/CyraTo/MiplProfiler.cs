/*
 * Static profiling calls that record nothing here.
 */
using System.Runtime.InteropServices;
using System;

namespace CyraTo
{
    public class MiplProfiler
    {
        public static void ProfileBegin(string section)
        {
            // Allocates an ANSI copy of section and frees it immediately.
            IntPtr ptr = Marshal.StringToHGlobalAnsi(section);
            Marshal.FreeHGlobal(ptr);
        }

        public static void ProfileEnd()
        {
        }
    }
}
