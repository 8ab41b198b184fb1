using System;
using System.IO;
using PdfSplitAndMergeWPF.Util;

namespace ImageToPDFLib
{
    public enum LogType
    {
        Debug,
        Info,
        Error,
        Trace
    }

    /// <summary>
    /// Appends each entry with its time and type to the log file in the application data folder.
    /// Entries may come from the batch worker and the UI thread at once.
    /// </summary>
    public class NLogger
    {
        private static readonly NLogger instance = new NLogger();
        private readonly object _lock = new object();

        private NLogger() { }

        public static NLogger Instance
        {
            get { return instance; }
        }

        public void Log(string message, LogType type)
        {
            lock (_lock)
            {
                string logFile = Path.Combine(AppDataHelper.GetApplicationDataPath(), "log.txt");
                File.AppendAllText(logFile, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " [" + type + "] " + message + Environment.NewLine);
            }
        }
    }
}
