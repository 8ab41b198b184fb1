/*
 * Resolves per-user folders under the roaming application data directory and creates each one when
 * it is missing, so callers get a path to a directory that already exists. The temp and download
 * folders sit inside the main program folder, and GetApplicationDataPath makes that main folder
 * first.
 */
using System;
using System.IO;
using PdfSplitAndMergeWPF.Resources;

namespace PdfSplitAndMergeWPF.Util
{
    public class AppDataHelper
    {
        public static string GetApplicationDataPath()
        {
            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                Path.Combine("Rallavex Software", Strings.ApplicationName));

            // Directory.CreateDirectory also creates missing parent folders and does nothing if
            // the folder already exists, so this check only skips a call that would do nothing.
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            return path;
        }

        public static string GetTempPath()
        {
            // Calling GetApplicationDataPath here ensures the parent folder exists before the temp
            // subfolder is created.
            string tempPath = Path.Combine(GetApplicationDataPath(), "temp");
            if (!Directory.Exists(tempPath))
            {
                Directory.CreateDirectory(tempPath);
            }
            return tempPath;
        }

        public static string GetDownloadPath()
        {
            string downloadPath = Path.Combine(GetApplicationDataPath(), "download");
            if (!Directory.Exists(downloadPath))
            {
                Directory.CreateDirectory(downloadPath);
            }
            return downloadPath;
        }
    }
}
