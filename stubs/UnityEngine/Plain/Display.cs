// Stand-in for Unity's Screen, Resolution, QualitySettings, Cursor and SystemInfo (UnityEngine): a 1920x1080 screen that
// keeps what is set; SystemInfo answers from this machine.
using System;
using System.IO;

namespace UnityEngine
{
    public struct Resolution
    {
        public int width;
        public int height;
        public int refreshRate;

        public override string ToString()
        {
            return width + " x " + height + " @ " + refreshRate + "Hz";
        }
    }

    public static class Screen
    {
        private static Resolution s_Current;
        private static int s_Width;
        private static int s_Height;

        static Screen()
        {
            Reset();
        }

        internal static void Reset()
        {
            SetResolution(1920, 1080, true);
        }

        public static int width
        {
            get { return s_Width; }
        }

        public static int height
        {
            get { return s_Height; }
        }

        public static bool fullScreen;

        public static Resolution currentResolution
        {
            get { return s_Current; }
        }

        public static Resolution[] resolutions
        {
            get
            {
                return new[] { Make(1280, 720), Make(1366, 768), Make(1600, 900), Make(1920, 1080), Make(2560, 1440), Make(3840, 2160) };
            }
        }

        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate = 0)
        {
            s_Width = width;
            s_Height = height;
            fullScreen = fullscreen;
            s_Current = Make(width, height);
            if (preferredRefreshRate > 0)
            {
                s_Current.refreshRate = preferredRefreshRate;
            }
        }

        private static Resolution Make(int width, int height)
        {
            return new Resolution { width = width, height = height, refreshRate = 60 };
        }
    }

    public static class QualitySettings
    {
        private static int s_Level = 5;

        internal static void Reset()
        {
            s_Level = 5;
        }

        public static string[] names
        {
            get { return new[] { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" }; }
        }

        public static int GetQualityLevel()
        {
            return s_Level;
        }

        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true)
        {
            s_Level = Math.Clamp(index, 0, names.Length - 1);
        }

        public static void IncreaseLevel(bool applyExpensiveChanges = false)
        {
            SetQualityLevel(s_Level + 1);
        }

        public static void DecreaseLevel(bool applyExpensiveChanges = false)
        {
            SetQualityLevel(s_Level - 1);
        }
    }

    public static class Cursor
    {
        public static bool visible = true;

        internal static void Reset()
        {
            visible = true;
        }
    }

    public static class SystemInfo
    {
        public static string deviceName
        {
            get { return Environment.MachineName; }
        }

        public static string deviceModel
        {
            get
            {
                string product = Dmi("product_name");
                string vendor = Dmi("sys_vendor");
                return product == null ? "PC" : vendor == null ? product : product + " (" + vendor + ")";
            }
        }

        private static string Dmi(string entry)
        {
            try
            {
                string value = File.ReadAllText("/sys/devices/virtual/dmi/id/" + entry).Trim();
                return value.Length > 0 ? value : null;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
