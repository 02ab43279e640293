/*
 * Status codes for API responses, where positive values are successes and negative values are
 * failures. Warning 1591, for missing XML comments, is suppressed.
 */
#pragma warning disable 1591

namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Response status.
    /// </summary>
    public enum ResponseStatus
    {
        Success = 1,
        SuccessWithStale = 2,
        LicenseCheckFailed = -1,
        InternalError = -2,
        NotAuthorized = -3,
        VersionUpdateRequired = -4,
        Timeout = -5
    }
}
