using System;

namespace gsr2
{
    /// <summary>
    /// One backup snapshot as the service lists it: its time as text and as a DateTime, the
    /// backed-up volume's root path and the snapshot's id.
    /// </summary>
    struct SNAPSHOTINFO
    {
        public string BackupTime;
        public string RootPath;
        public string SnapshotID;
        public DateTime dtBkupTime;
    }
}
