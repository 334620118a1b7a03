using System;
using System.Runtime.InteropServices;

namespace gsr2.Win32
{
    public enum Msgs
    {
        WM_DEVICECHANGE = 0x0219
    }

    /// <summary>
    /// The wParam values of WM_DEVICECHANGE.
    /// </summary>
    public enum DBT
    {
        DBT_DEVICEARRIVAL = 0x8000,
        DBT_DEVICEQUERYREMOVE = 0x8001,
        DBT_DEVICEREMOVECOMPLETE = 0x8004
    }

    /// <summary>
    /// What SHGetFileInfo fills in; iIcon is the index into the system image list.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct SHFILEINFO
    {
        public IntPtr hIcon;
        public int iIcon;
        public uint dwAttributes;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string szDisplayName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
        public string szTypeName;
    }
}
