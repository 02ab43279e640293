/*
 * Enums for the leaderboard API. They cover the UI result status, where a listing starts, the time
 * span, a public or social collection, and whether data may come from cache.
 */
#pragma warning disable 1591

namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// UI status.
    /// </summary>
    public enum UIStatus
    {
        /// <summary>
        /// Valid is the only positive status; every failure or interruption is negative.
        /// </summary>
        Valid = 1,
        InternalError = -2,
        NotAuthorized = -3,
        VersionUpdateRequired = -4,
        Timeout = -5,
        UserClosedUI = -6,
        UiBusy = -12,
        LeftRoom = -18
    }

    public enum LeaderboardStart
    {
        TopScores = 1,
        PlayerCentered = 2,
    }

    public enum LeaderboardTimeSpan
    {
        Daily = 1,
        Weekly = 2,
        AllTime = 3,
    }

    public enum LeaderboardCollection
    {
        Public = 1,
        Social = 2
    }

    public enum DataSource
    {
        /// <summary>
        /// Zero is the default, so an unset DataSource reads from cache or network.
        /// </summary>
        ReadCacheOrNetwork = 0,
        ReadNetworkOnly = 1,
    }
}
