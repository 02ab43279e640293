// Stand-in for the OpenInFileBrowser helper script: hands the folder to the desktop's opener (xdg-open) where the
// machine has one, otherwise logs the folder; keeps the last folder it was asked to open.
using System;
using System.Diagnostics;
using System.IO;

public static class OpenInFileBrowser
{
    public static string LastOpened { get; private set; }

    public static void Open(string path)
    {
        LastOpened = path;
        foreach (string dir in (Environment.GetEnvironmentVariable("PATH") ?? "").Split(Path.PathSeparator))
        {
            string opener = Path.Combine(dir, "xdg-open");
            if (dir.Length > 0 && File.Exists(opener))
            {
                Process.Start(opener, new[] { path }).Dispose();
                return;
            }
        }
        UnityEngine.Debug.Log("Folder: " + path);
    }
}
