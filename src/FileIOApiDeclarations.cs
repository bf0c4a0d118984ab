using System;
using System.Runtime.InteropServices;

namespace _1258_Manager
{
    /// <summary>
    /// API declarations relating to file I/O. The library is named "kernel32", as Mono takes "kernel32.dll" for its own.
    /// </summary>
    sealed class FileIOApiDeclarations
    {
        public const uint GENERIC_READ = 0x80000000;
        public const uint GENERIC_WRITE = 0x40000000;
        public const int FILE_SHARE_READ = 0x00000001;
        public const int FILE_SHARE_WRITE = 0x00000002;
        public const int FILE_FLAG_OVERLAPPED = 0x40000000;
        public const int INVALID_HANDLE_VALUE = -1;
        public const int OPEN_EXISTING = 3;
        public const int WAIT_OBJECT_0 = 0;
        public const int INFINITE = -1;
        public const int ERROR_IO_PENDING = 997;

        [StructLayout(LayoutKind.Sequential)]
        public struct OVERLAPPED
        {
            public int Internal;
            public int InternalHigh;
            public int Offset;
            public int OffsetHigh;
            public int hEvent;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct SECURITY_ATTRIBUTES
        {
            public int nLength;
            public int lpSecurityDescriptor;
            public int bInheritHandle;
        }

        [DllImport("kernel32")]
        public static extern int CancelIo(int hFile);

        [DllImport("kernel32")]
        public static extern int CloseHandle(int hObject);

        [DllImport("kernel32", CharSet = CharSet.Unicode)]
        public static extern int CreateEvent(ref SECURITY_ATTRIBUTES SecurityAttributes, int bManualReset, int bInitialState, string lpName);

        [DllImport("kernel32", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern int CreateFile(string lpFileName, uint dwDesiredAccess, int dwShareMode, ref SECURITY_ATTRIBUTES lpSecurityAttributes, int dwCreationDisposition, int dwFlagsAndAttributes, int hTemplateFile);

        [DllImport("kernel32", SetLastError = true)]
        public static extern bool ReadFile(int hFile, IntPtr lpBuffer, int nNumberOfBytesToRead, ref int lpNumberOfBytesRead, IntPtr lpOverlapped);

        [DllImport("kernel32")]
        public static extern int WaitForSingleObject(int hHandle, int dwMilliseconds);

        [DllImport("kernel32", SetLastError = true)]
        public static extern bool WriteFile(int hFile, byte[] lpBuffer, int nNumberOfBytesToWrite, ref int lpNumberOfBytesWritten, int lpOverlapped);
    }
}
