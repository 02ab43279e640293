// Stand-in for Steamworks.NET's SteamRemoteStorage (Steam Cloud files): files live in <persistentDataPath>/steam/remote/.
using System;
using System.Collections.Generic;
using System.IO;

namespace Steamworks
{
    public static class SteamRemoteStorage
    {
        private static string Root
        {
            get { return SteamAPI.LocalPath("remote"); }
        }

        private static string PathOf(string pchFile)
        {
            if (string.IsNullOrEmpty(pchFile) || Path.IsPathRooted(pchFile) || Array.IndexOf(pchFile.Split('/', '\\'), "..") >= 0)
            {
                return null;
            }
            return Path.Combine(Root, pchFile);
        }

        private static List<string> Names()
        {
            List<string> names = new List<string>();
            if (Directory.Exists(Root))
            {
                foreach (string file in Directory.GetFiles(Root, "*", SearchOption.AllDirectories))
                {
                    names.Add(Path.GetRelativePath(Root, file).Replace('\\', '/'));
                }
            }
            names.Sort(StringComparer.Ordinal);
            return names;
        }

        public static bool FileWrite(string pchFile, byte[] pvData, int cubData)
        {
            string path = PathOf(pchFile);
            if (path == null || pvData == null || cubData < 0 || cubData > pvData.Length)
            {
                return false;
            }
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                using (FileStream stream = File.Create(path))
                {
                    stream.Write(pvData, 0, cubData);
                }
                return true;
            }
            catch (IOException)
            {
                return false;
            }
        }

        public static int FileRead(string pchFile, byte[] pvData, int cubDataToRead)
        {
            string path = PathOf(pchFile);
            if (path == null || pvData == null || !File.Exists(path))
            {
                return 0;
            }
            byte[] data = File.ReadAllBytes(path);
            int count = Math.Min(data.Length, Math.Min(cubDataToRead, pvData.Length));
            Array.Copy(data, pvData, count);
            return count;
        }

        public static bool FileExists(string pchFile)
        {
            string path = PathOf(pchFile);
            return path != null && File.Exists(path);
        }

        public static int GetFileSize(string pchFile)
        {
            return FileExists(pchFile) ? (int)new FileInfo(PathOf(pchFile)).Length : 0;
        }

        public static bool FileDelete(string pchFile)
        {
            if (!FileExists(pchFile))
            {
                return false;
            }
            File.Delete(PathOf(pchFile));
            return true;
        }

        public static long GetFileTimestamp(string pchFile)
        {
            return FileExists(pchFile) ? new DateTimeOffset(File.GetLastWriteTimeUtc(PathOf(pchFile))).ToUnixTimeSeconds() : 0;
        }

        public static int GetFileCount()
        {
            return Names().Count;
        }

        public static string GetFileNameAndSize(int iFile, out int pnFileSizeInBytes)
        {
            List<string> names = Names();
            if (iFile < 0 || iFile >= names.Count)
            {
                pnFileSizeInBytes = 0;
                return string.Empty;
            }
            pnFileSizeInBytes = GetFileSize(names[iFile]);
            return names[iFile];
        }
    }
}
