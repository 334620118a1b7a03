using System.IO;

namespace gsr2
{
    /// <summary>
    /// A drive in the tree, as "C:", with the watcher that reports its changes.
    /// </summary>
    class WatcherObj
    {
        public string Drive;
        public FileSystemWatcher chgWatcher = new FileSystemWatcher();

        public WatcherObj(string drive)
        {
            Drive = drive;
        }
    }
}
