/*
 * Declares the kernel32 calls for reading a named file mapping. OpenFileMapping gives a handle,
 * and MapViewOfFile gives an address to read from. UnmapViewOfFile and CloseHandle give back the
 * view and the handle.
 */
using System;
using System.Runtime.InteropServices;

namespace gsr2.Mapping
{
    [Flags]
    public enum FileMapAccess : uint
    {
        FILE_MAP_ALL_ACCESS = 0x000F001F
    }

    /// <summary>
    /// The kernel32 calls that read the service's named file mapping.
    /// </summary>
    public static class FileMappingNative
    {
        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern IntPtr OpenFileMapping(FileMapAccess dwDesiredAccess, bool bInheritHandle, string lpName);

        /// <summary>
        /// Kept private under another name, so callers pass an int through the wrapper below.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true, EntryPoint = "MapViewOfFile")]
        private static extern IntPtr MapView(IntPtr hFileMappingObject, FileMapAccess dwDesiredAccess,
            uint dwFileOffsetHigh, uint dwFileOffsetLow, UIntPtr dwNumberOfBytesToMap);

        // The byte count is a SIZE_T, pointer-sized on both 32-bit and 64-bit Windows.
        public static IntPtr MapViewOfFile(IntPtr hFileMappingObject, FileMapAccess dwDesiredAccess,
            uint dwFileOffsetHigh, uint dwFileOffsetLow, int dwNumberOfBytesToMap)
        {
            // A zero count maps from the offset to the end of the mapping.
            return MapView(hFileMappingObject, dwDesiredAccess, dwFileOffsetHigh, dwFileOffsetLow,
                new UIntPtr((uint)dwNumberOfBytesToMap));
        }

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool UnmapViewOfFile(IntPtr lpBaseAddress);

        /// <summary>
        /// Closes the handle that OpenFileMapping returned; on false, the reason is in the last
        /// Win32 error.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool CloseHandle(IntPtr hObject);
    }
}
