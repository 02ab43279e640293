// Stand-in for the OpenInFileBrowser helper script: declared now, written for real by a later issue.
using System;

public static class OpenInFileBrowser
{
    public static void Open(string path)
    {
        throw new NotImplementedException("OpenInFileBrowser.Open is written by issue \"Menus, pause, options and saves\"");
    }
}
