// The hand-over to the user's mail program: the files go to it as the attachments of a new
// message through Windows' Simple MAPI (MAPISendMail of MAPI32.DLL), which opens the mail
// program's new-message window. The mail program is a host outside this program; a machine that
// has none (as the build machines) cannot take the hand-over.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using Common.Core.Interfaces;
using Common.Infrastructure.Logics.Loggers;

namespace Common.Native.Helpers
{
    /// <summary>
    /// Keeps the files that an export writes into its folder, a new one under the temporary
    /// folder, and hands them to the mail program as the attachments of a new message.
    /// </summary>
    public class MapiMail : IExportCallback
    {
        private const uint MapiLogonUi = 0x1;
        private const uint MapiDialog = 0x8;
        private const uint MapiUserAbort = 1;

        public string Folder { get; } = Directory.CreateTempSubdirectory("mail").FullName;

        /// <summary>
        /// The files written so far, in the order they were written.
        /// </summary>
        public List<string> FilePaths { get; } = new List<string>();

        /// <summary>
        /// A file is attached once it is written.
        /// </summary>
        public void OnExportStarted(string filePath)
        {
        }

        public void OnExportFinished(string filePath)
        {
            FilePaths.Add(filePath);
        }

        /// <summary>
        /// Opens the mail program's new-message window with the written files attached; nothing
        /// when no file was written.
        /// </summary>
        public void Send()
        {
            if (FilePaths.Count == 0)
            {
                return;
            }

            int size = Marshal.SizeOf<MapiFileDesc>();
            IntPtr files = Marshal.AllocHGlobal(size * FilePaths.Count);
            try
            {
                for (int i = 0; i < FilePaths.Count; i++)
                {
                    var file = new MapiFileDesc { nPosition = uint.MaxValue, lpszPathName = FilePaths[i], lpszFileName = Path.GetFileName(FilePaths[i]) };
                    Marshal.StructureToPtr(file, files + i * size, false);
                }

                var message = new MapiMessage { nFileCount = (uint)FilePaths.Count, lpFiles = files };
                uint result = MAPISendMail(IntPtr.Zero, IntPtr.Zero, ref message, MapiLogonUi | MapiDialog, 0);
                if (result > MapiUserAbort)
                {
                    Log.Warning($"The mail program did not take the message (MAPI error {result}).");
                }
            }
            finally
            {
                for (int i = 0; i < FilePaths.Count; i++)
                {
                    Marshal.DestroyStructure<MapiFileDesc>(files + i * size);
                }

                Marshal.FreeHGlobal(files);
            }
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private struct MapiMessage
        {
            public uint ulReserved;
            public string lpszSubject;
            public string lpszNoteText;
            public string lpszMessageType;
            public string lpszDateReceived;
            public string lpszConversationID;
            public uint flFlags;
            public IntPtr lpOriginator;
            public uint nRecipCount;
            public IntPtr lpRecips;
            public uint nFileCount;
            public IntPtr lpFiles;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private struct MapiFileDesc
        {
            public uint ulReserved;
            public uint flFlags;
            public uint nPosition;
            public string lpszPathName;
            public string lpszFileName;
            public IntPtr lpFileType;
        }

        [DllImport("MAPI32.DLL", CharSet = CharSet.Ansi)]
        private static extern uint MAPISendMail(IntPtr session, IntPtr uiParam, ref MapiMessage message, uint flags, uint reserved);
    }
}
