// Stand-in for Steamworks.NET's SteamUserStats (stats and leaderboards), kept locally:
// stats in <persistentDataPath>/steam/stats.json, best scores per board and user in <persistentDataPath>/steam/leaderboards.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace Steamworks
{
    public static class SteamUserStats
    {
        private static readonly string[] s_boards = { "High Score" };
        private static readonly Dictionary<ulong, LeaderboardEntry_t[]> s_downloads = new Dictionary<ulong, LeaderboardEntry_t[]>();
        private static ulong s_lastDownload;
        private static Dictionary<string, int> s_stats;
        private static string s_statsPath;

        private static T Load<T>(string path) where T : new()
        {
            return File.Exists(path) ? JsonSerializer.Deserialize<T>(File.ReadAllText(path)) : new T();
        }

        private static void Store(string path, object value)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, JsonSerializer.Serialize(value, new JsonSerializerOptions { WriteIndented = true }));
        }

        private static Dictionary<string, int> Stats()
        {
            string path = SteamAPI.LocalPath("stats.json");
            if (s_stats == null || s_statsPath != path)
            {
                s_stats = Load<Dictionary<string, int>>(path);
                s_statsPath = path;
            }
            return s_stats;
        }

        public static bool GetStat(string pchName, out int pData)
        {
            Stats().TryGetValue(pchName, out pData);
            return pchName != null;
        }

        public static bool SetStat(string pchName, int nData)
        {
            if (pchName == null)
            {
                return false;
            }
            Stats()[pchName] = nData;
            return true;
        }

        public static bool StoreStats()
        {
            Store(SteamAPI.LocalPath("stats.json"), Stats());
            SteamDispatch.Post(new UserStatsStored_t { m_nGameID = SteamUtils.GetAppID().m_AppId, m_eResult = EResult.k_EResultOK });
            return true;
        }

        private static string BoardName(SteamLeaderboard_t board)
        {
            ulong index = board.m_SteamLeaderboard;
            return index >= 1 && index <= (ulong)s_boards.Length ? s_boards[index - 1] : null;
        }

        private static Dictionary<string, Dictionary<string, int>> LoadBoards()
        {
            return Load<Dictionary<string, Dictionary<string, int>>>(SteamAPI.LocalPath("leaderboards.json"));
        }

        private static List<LeaderboardEntry_t> Ranked(string boardName)
        {
            List<LeaderboardEntry_t> entries = new List<LeaderboardEntry_t>();
            Dictionary<string, int> scores;
            if (LoadBoards().TryGetValue(boardName, out scores))
            {
                foreach (KeyValuePair<string, int> score in scores)
                {
                    entries.Add(new LeaderboardEntry_t { m_steamIDUser = new CSteamID(ulong.Parse(score.Key)), m_nScore = score.Value });
                }
            }
            entries.Sort((a, b) => a.m_nScore != b.m_nScore ? b.m_nScore.CompareTo(a.m_nScore) : a.m_steamIDUser.m_SteamID.CompareTo(b.m_steamIDUser.m_SteamID));
            for (int i = 0; i < entries.Count; i++)
            {
                LeaderboardEntry_t entry = entries[i];
                entry.m_nGlobalRank = i + 1;
                entries[i] = entry;
            }
            return entries;
        }

        private static SteamAPICall_t Deliver(SteamLeaderboard_t board, List<LeaderboardEntry_t> entries)
        {
            s_lastDownload++;
            s_downloads[s_lastDownload] = entries.ToArray();
            return SteamDispatch.PostResult(new LeaderboardScoresDownloaded_t
            {
                m_hSteamLeaderboard = board,
                m_hSteamLeaderboardEntries = new SteamLeaderboardEntries_t(s_lastDownload),
                m_cEntryCount = entries.Count
            });
        }

        public static SteamAPICall_t FindLeaderboard(string pchLeaderboardName)
        {
            int index = Array.IndexOf(s_boards, pchLeaderboardName);
            return SteamDispatch.PostResult(new LeaderboardFindResult_t
            {
                m_hSteamLeaderboard = new SteamLeaderboard_t(index >= 0 ? (ulong)(index + 1) : 0),
                m_bLeaderboardFound = (byte)(index >= 0 ? 1 : 0)
            });
        }

        public static SteamAPICall_t UploadLeaderboardScore(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardUploadScoreMethod eLeaderboardUploadScoreMethod, int nScore, int[] pScoreDetails, int cScoreDetailsCount)
        {
            string name = BoardName(hSteamLeaderboard);
            if (name == null)
            {
                return new SteamAPICall_t();
            }
            Dictionary<string, Dictionary<string, int>> boards = LoadBoards();
            Dictionary<string, int> scores;
            if (!boards.TryGetValue(name, out scores))
            {
                scores = boards[name] = new Dictionary<string, int>();
            }
            string user = SteamUser.LocalUserId.ToString();
            int old;
            bool had = scores.TryGetValue(user, out old);
            bool changed = !had || old != nScore && (eLeaderboardUploadScoreMethod != ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest || nScore > old);
            if (changed)
            {
                scores[user] = nScore;
                Store(SteamAPI.LocalPath("leaderboards.json"), boards);
            }
            int rank = Ranked(name).FindIndex(e => e.m_steamIDUser.m_SteamID == SteamUser.LocalUserId) + 1;
            return SteamDispatch.PostResult(new LeaderboardScoreUploaded_t { m_bSuccess = 1, m_nScore = nScore, m_bScoreChanged = (byte)(changed ? 1 : 0), m_nGlobalRankNew = rank });
        }

        public static SteamAPICall_t DownloadLeaderboardEntries(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardDataRequest eLeaderboardDataRequest, int nRangeStart, int nRangeEnd)
        {
            string name = BoardName(hSteamLeaderboard);
            if (name == null)
            {
                return new SteamAPICall_t();
            }
            List<LeaderboardEntry_t> all = Ranked(name);
            int me = all.FindIndex(e => e.m_steamIDUser.m_SteamID == SteamUser.LocalUserId);
            List<LeaderboardEntry_t> entries = new List<LeaderboardEntry_t>();
            if (eLeaderboardDataRequest == ELeaderboardDataRequest.k_ELeaderboardDataRequestFriends)
            {
                if (me >= 0)
                {
                    entries.Add(all[me]);
                }
            }
            else
            {
                int first = nRangeStart - 1;
                int last = nRangeEnd - 1;
                if (eLeaderboardDataRequest == ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser)
                {
                    first = me < 0 ? 0 : me + nRangeStart;
                    last = me < 0 ? -1 : me + nRangeEnd;
                }
                for (int i = Math.Max(0, first); i <= last && i < all.Count; i++)
                {
                    entries.Add(all[i]);
                }
            }
            return Deliver(hSteamLeaderboard, entries);
        }

        public static SteamAPICall_t DownloadLeaderboardEntriesForUsers(SteamLeaderboard_t hSteamLeaderboard, CSteamID[] prgUsers, int cUsers)
        {
            string name = BoardName(hSteamLeaderboard);
            if (name == null)
            {
                return new SteamAPICall_t();
            }
            List<LeaderboardEntry_t> entries = new List<LeaderboardEntry_t>();
            foreach (LeaderboardEntry_t entry in Ranked(name))
            {
                for (int i = 0; i < cUsers && i < prgUsers.Length; i++)
                {
                    if (prgUsers[i].m_SteamID == entry.m_steamIDUser.m_SteamID)
                    {
                        entries.Add(entry);
                        break;
                    }
                }
            }
            return Deliver(hSteamLeaderboard, entries);
        }

        public static bool GetDownloadedLeaderboardEntry(SteamLeaderboardEntries_t hSteamLeaderboardEntries, int index, out LeaderboardEntry_t pLeaderboardEntry, int[] pDetails, int cDetailsMax)
        {
            LeaderboardEntry_t[] entries;
            pLeaderboardEntry = new LeaderboardEntry_t();
            if (!s_downloads.TryGetValue(hSteamLeaderboardEntries.m_SteamLeaderboardEntries, out entries) || index < 0 || index >= entries.Length)
            {
                return false;
            }
            pLeaderboardEntry = entries[index];
            return true;
        }
    }
}
