using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using gsr2.Win32;

namespace gsr2.Detector
{
    public delegate void DriveDetectorEventHandler(Object sender, DriveDetectorEventArgs e);

    public class DriveDetectorEventArgs : EventArgs
    {
        /// <summary>
        /// The drive as EnableQueryRemove was given it, "E:" or "E:\".
        /// </summary>
        public string Drive;

        public DriveDetectorEventArgs(string drive)
        {
            Drive = drive;
        }
    }

    /// <summary>
    /// A drive, as "E:", and the detector that tells when Windows asks to remove it.
    /// </summary>
    public class DrvDetorObj
    {
        public string Drive;
        public DriveDetector dDtor = new DriveDetector();

        public DrvDetorObj(string drive)
        {
            Drive = drive;
        }
    }

    /// <summary>
    /// Holds a handle on one drive and registers for its device notifications to a hidden window
    /// of its own. When Windows asks to remove the drive, QueryRemove is raised; the handle must
    /// then be released through DisableQueryRemove, or the removal is refused.
    /// </summary>
    public class DriveDetector : NativeWindow
    {
        private const uint GENERIC_READ = 0x80000000;
        private const uint FILE_SHARE_READ = 0x1;
        private const uint FILE_SHARE_WRITE = 0x2;
        private const uint OPEN_EXISTING = 3;
        private const uint FILE_FLAG_BACKUP_SEMANTICS = 0x02000000;
        private const int DBT_DEVTYP_HANDLE = 6;
        private const int DEVICE_NOTIFY_WINDOW_HANDLE = 0;
        private static readonly IntPtr INVALID_HANDLE_VALUE = new IntPtr(-1);

        [StructLayout(LayoutKind.Sequential)]
        private struct DEV_BROADCAST_HANDLE
        {
            public int dbch_size;
            public int dbch_devicetype;
            public int dbch_reserved;
            public IntPtr dbch_handle;
            public IntPtr dbch_hdevnotify;
            public Guid dbch_eventguid;
            public int dbch_nameoffset;
            public byte dbch_data;
        }

        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern IntPtr CreateFile(string lpFileName, uint dwDesiredAccess, uint dwShareMode,
            IntPtr lpSecurityAttributes, uint dwCreationDisposition, uint dwFlagsAndAttributes, IntPtr hTemplateFile);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool CloseHandle(IntPtr hObject);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern IntPtr RegisterDeviceNotification(IntPtr hRecipient, ref DEV_BROADCAST_HANDLE NotificationFilter, int Flags);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool UnregisterDeviceNotification(IntPtr Handle);

        public event DriveDetectorEventHandler QueryRemove;

        private string drive;
        private IntPtr hDrive = IntPtr.Zero;
        private IntPtr hNotify = IntPtr.Zero;

        /// <summary>
        /// Takes a handle on the root of driveName ("E:" or "E:\") and registers for its device
        /// notifications. A drive that can't be opened, such as a reader with no media, is left
        /// unwatched.
        /// </summary>
        public void EnableQueryRemove(string driveName)
        {
            DisableQueryRemove();
            drive = driveName;
            if (Handle == IntPtr.Zero)
                CreateHandle(new CreateParams());

            hDrive = CreateFile(driveName.Substring(0, 2) + "\\", GENERIC_READ, FILE_SHARE_READ | FILE_SHARE_WRITE,
                IntPtr.Zero, OPEN_EXISTING, FILE_FLAG_BACKUP_SEMANTICS, IntPtr.Zero);
            if (hDrive == INVALID_HANDLE_VALUE)
            {
                hDrive = IntPtr.Zero;
                return;
            }

            DEV_BROADCAST_HANDLE filter = new DEV_BROADCAST_HANDLE();
            filter.dbch_size = Marshal.SizeOf(filter);
            filter.dbch_devicetype = DBT_DEVTYP_HANDLE;
            filter.dbch_handle = hDrive;
            hNotify = RegisterDeviceNotification(Handle, ref filter, DEVICE_NOTIFY_WINDOW_HANDLE);
        }

        /// <summary>
        /// Undoes the registration and releases the handle on the drive.
        /// </summary>
        public void DisableQueryRemove()
        {
            if (hNotify != IntPtr.Zero)
            {
                UnregisterDeviceNotification(hNotify);
                hNotify = IntPtr.Zero;
            }
            if (hDrive != IntPtr.Zero)
            {
                CloseHandle(hDrive);
                hDrive = IntPtr.Zero;
            }
        }

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == (int)Msgs.WM_DEVICECHANGE && m.WParam.ToInt32() == (int)DBT.DBT_DEVICEQUERYREMOVE)
            {
                if (QueryRemove != null)
                    QueryRemove(this, new DriveDetectorEventArgs(drive));
                // TRUE grants the removal.
                m.Result = new IntPtr(1);
                return;
            }
            base.WndProc(ref m);
        }
    }
}
