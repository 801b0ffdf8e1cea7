/*
 * Passes a second start's command line and an activation request to the running instance through
 * window messages. SendDataMessage joins the arguments with newlines into a UTF-16 buffer and
 * sends it as WM_COPYDATA. The receiving window hands the message's lParam to ReadDataMessage,
 * which splits the text back into arguments. PostActivateWindowMessage broadcasts a message
 * registered by name, so the receiver matches it against ActivateWindowMessage, which gives the
 * same id in each process.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Common.Native.Helpers
{
    /// <summary>
    /// Window messages between two starts of the program: the command line is sent as
    /// WM_COPYDATA, and a registered message asks the running window to come to the front.
    /// </summary>
    public static class PostNativeMethods
    {
        public const int WM_COPYDATA = 0x004A;
        public const string ActivateWindowMessageName = "Aperty.ActivateMainWindow";
        private static readonly IntPtr HWND_BROADCAST = new(0xffff);

        [StructLayout(LayoutKind.Sequential)]
        public struct CopyDataStruct
        {
            public IntPtr dwData;
            public int cbData;
            public IntPtr lpData;
        }

        public static uint ActivateWindowMessage => RegisterWindowMessage(ActivateWindowMessageName);

        public static void SendDataMessage(nint windowHandle, IReadOnlyCollection<string> arguments)
        {
            string text = string.Join("\n", arguments);
            IntPtr data = Marshal.StringToHGlobalUni(text);
            try
            {
                // cbData counts bytes, two per UTF-16 character plus two for the terminating null
                // that StringToHGlobalUni writes; for example, "a\nb" has 3 characters, so it is 8
                // bytes.
                var copyData = new CopyDataStruct { dwData = IntPtr.Zero, cbData = (text.Length + 1) * 2, lpData = data };
                // SendMessage returns only after the target window has handled the message, which
                // is why the buffer is freed directly afterwards in finally.
                SendMessage(windowHandle, WM_COPYDATA, IntPtr.Zero, ref copyData);
            }
            finally
            {
                Marshal.FreeHGlobal(data);
            }
        }

        /// <summary>
        /// Reads the command line out of a WM_COPYDATA message's lParam.
        /// </summary>
        public static string[] ReadDataMessage(IntPtr lParam)
        {
            var copyData = Marshal.PtrToStructure<CopyDataStruct>(lParam);
            string text = Marshal.PtrToStringUni(copyData.lpData) ?? string.Empty;
            // Empty text gives no arguments rather than one empty string, and an argument that
            // itself holds a newline comes back as two.
            return text.Length == 0 ? Array.Empty<string>() : text.Split('\n');
        }

        public static void PostActivateWindowMessage()
        {
            PostMessage(HWND_BROADCAST, ActivateWindowMessage, IntPtr.Zero, IntPtr.Zero);
        }

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern uint RegisterWindowMessage(string message);

        [DllImport("user32.dll")]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, ref CopyDataStruct lParam);

        [DllImport("user32.dll")]
        private static extern bool PostMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);
    }
}
