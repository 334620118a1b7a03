using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

[assembly: InternalsVisibleTo("gsr2.Tests")]

namespace gsr2
{
    static class Program
    {
        /// <summary>
        /// The program's log, written to gsr2.log in the user's temporary folder.
        /// </summary>
        public static Logger outLog = new Logger(Path.Combine(Path.GetTempPath(), "gsr2.log"));
        /// <summary>
        /// Set when the backup service reports a device change; t4 shows "Scanning ...." once.
        /// </summary>
        public static bool bScan = false;
        /// <summary>
        /// One file system watcher for each drive in the tree.
        /// </summary>
        public static List<WatcherObj> WatchObj_List = new List<WatcherObj>();
        public static Queue<string> FileChgQue = new Queue<string>();

        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Form1());
        }
    }
}
