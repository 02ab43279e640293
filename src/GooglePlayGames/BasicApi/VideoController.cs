/*
 * Enums for capture mode, overlay state and quality, each with Unknown as -1. Overlay state has no
 * zero member, so its default value matches no name.
 */
namespace GooglePlayGames.BasicApi
{
#pragma warning disable 1591

    public enum VideoCaptureMode
    {
        Unknown = -1,
        File = 0,
        Stream = 1,
    }

    public enum VideoCaptureOverlayState
    {
        Unknown = -1,
        Shown = 1,
        Started = 2,
        Stopped = 3,
        Dismissed = 4,
    }

    public enum VideoQualityLevel
    {
        Unknown = -1,
        SD = 0,
        HD = 1,
        XHD = 2,
        FullHD = 3,
    }
}
