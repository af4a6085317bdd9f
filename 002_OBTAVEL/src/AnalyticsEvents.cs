/*
 * Analytics event codes with explicit integer values; 3, 4, 8 and 9 are unassigned.
 */
namespace OBTAVEL
{
    public enum AnalyticsEvents : int
    {
        StartApplication = 0,
        CloseApplication = 1,
        LogScreen = 2,

        OpenPub = 5,
        OpenPromo = 6,
        Custom = 7,

        LevelComplete = 10,

        DownloadFromServer = 11,
        Notification = 12,

        VersionApplication = 13,
        FileDownload = 14,
        FB_FMVSE_UPDATE_APP = 15
    }
}
