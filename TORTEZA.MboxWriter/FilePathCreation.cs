using System;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace TORTEZA.MboxWriter
{
    /// <summary>
    /// Opens a file through kernel32 CreateFileW, which accepts the "\\?\" long-path prefix that
    /// FileStream rejects. Used when the plain open of an mbox file fails.
    /// </summary>
    internal static class FilePathCreation
    {
        [Flags]
        internal enum EFileAccess : uint
        {
            GenericWrite = 0x40000000
        }

        [Flags]
        internal enum EFileShare : uint
        {
            None = 0
        }

        internal enum ECreationDisposition : uint
        {
            CreateAlways = 2,
            OpenAlways = 4
        }

        [Flags]
        internal enum EFileAttributes : uint
        {
            Normal = 0x80
        }

        [DllImport("kernel32.dll", EntryPoint = "CreateFileW", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern SafeFileHandle CreateFile(string lpFileName, EFileAccess dwDesiredAccess, EFileShare dwShareMode,
            IntPtr lpSecurityAttributes, ECreationDisposition dwCreationDisposition, EFileAttributes dwFlagsAndAttributes, IntPtr hTemplateFile);
    }
}
