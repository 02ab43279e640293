// Stand-in for Steamworks.NET's SteamAPI, SteamApps, SteamClient, SteamUtils, SteamUser, SteamFriends, Packsize, DllCheck (Steamworks):
// runs locally with one fixed local user; ownership (SteamApps.BIsSubscribed) always answers "not owned".
using System;
using System.IO;
using System.Text;

namespace Steamworks
{
    public delegate void SteamAPIWarningMessageHook_t(int nSeverity, StringBuilder pchDebugText);

    public static class SteamAPI
    {
        public static bool RestartAppIfNecessary(AppId_t unOwnAppID)
        {
            SteamUtils.s_appId = unOwnAppID;
            return false;
        }

        public static bool InitSafe()
        {
            return true;
        }

        public static void RunCallbacks()
        {
            SteamDispatch.Run();
        }

        public static void Shutdown()
        {
            SteamDispatch.Clear();
        }

        internal static string LocalPath(string name)
        {
            return Path.Combine(UnityEngine.Application.persistentDataPath, "steam", name);
        }
    }

    public static class SteamApps
    {
        private static bool s_subscribed;

        public static bool BIsSubscribed()
        {
            return s_subscribed;
        }
    }

    public static class Packsize
    {
        public static bool Test()
        {
            return true;
        }
    }

    public static class DllCheck
    {
        public static bool Test()
        {
            return true;
        }
    }

    public static class SteamClient
    {
        public static void SetWarningMessageHook(SteamAPIWarningMessageHook_t pFunction)
        {
        }
    }

    public static class SteamUtils
    {
        internal static AppId_t s_appId;

        public static AppId_t GetAppID()
        {
            return s_appId;
        }
    }

    public static class SteamUser
    {
        internal const ulong LocalUserId = 76561197960265729UL;

        public static CSteamID GetSteamID()
        {
            return new CSteamID(LocalUserId);
        }
    }

    public static class SteamFriends
    {
        public static string GetPersonaName()
        {
            return Environment.UserName;
        }

        public static string GetFriendPersonaName(CSteamID steamIDFriend)
        {
            return steamIDFriend.m_SteamID == SteamUser.LocalUserId ? GetPersonaName() : "[unknown]";
        }

        public static bool RequestUserInformation(CSteamID steamIDUser, bool bRequireNameOnly)
        {
            return false;
        }
    }
}
