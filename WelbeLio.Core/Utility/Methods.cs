/*
 * Deletes files older than a given number of days, walking a folder tree recursively from the Log
 * folder under the current directory.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Runtime.Serialization.Json;

namespace WelbeLio.Core.Utility
{
    public static class Methods
    {
  
        public static void ClearLogByTime(int day)
        {
            string path = System.Environment.CurrentDirectory + "\\Log";
            ClearLogByDir(path, day);
        }

        public static void ClearLogByDir(string path, int day)
        {
            // Any error quietly ends work on the current folder. A file that cannot be deleted
            // stops that folder's remaining files and subfolders, while the parent call carries
            // on.
            try
            {
                DirectoryInfo di = new DirectoryInfo(path);
                FileInfo[] arrFileList = di.GetFiles();
                foreach (FileInfo file in arrFileList)
                {
                    // The cutoff is now minus day days. For example, day 7 at noon deletes files
                    // last written before noon a week earlier.
                    if (file.LastWriteTime < DateTime.Now.AddDays(-day))
                        File.Delete(file.FullName);
                }
                DirectoryInfo[] dirInfoList = di.GetDirectories();
                foreach (DirectoryInfo dirInfo in dirInfoList)
                {
                    ClearLogByDir(dirInfo.FullName, day);
                }
            }
            catch (Exception)
            {
            }
        }


    }
}
