using System;
using System.IO;

namespace gsr2
{
    /// <summary>
    /// Appends each line with its time to a log file. Lines written with bImportant (errors and
    /// notable events) are marked with "!", trace lines with a blank.
    /// </summary>
    class Logger
    {
        private readonly object sync = new object();

        public Logger(string fileName)
        {
            FileName = fileName;
        }

        public string FileName { get; private set; }

        public void wrLog(string text, bool bImportant)
        {
            string line = String.Format("{0:yyyy-MM-dd HH:mm:ss.fff} {1} {2}{3}",
                DateTime.Now, bImportant ? "!" : " ", text, Environment.NewLine);
            // The watchers, the timers and the pipe server write from their own threads.
            lock (sync)
            {
                try
                {
                    File.AppendAllText(FileName, line);
                }
                catch (IOException)
                {
                }
            }
        }
    }
}
