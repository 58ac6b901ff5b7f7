/*
 * Records analytics events: one parameterless method per user action or outcome, such as searches,
 * button taps, menu taps and settings changes, plus a cache-cleared event that carries the count.
 */
namespace ShrimpleSearch.Services.Contracts
{
    public interface IAnalyticsService
    {
        void LogSearchEvent();
        void LogDownloadButtonTapEvent();
        void LogCopyButtonTapEvent();
        void LogNoTorrentAppFoundEvent();
        void LogSettingsRemoveAdsButtonTapped();
        void LogSearchRemoveAdsButtonTapped();
        void LogMenuSettingsTapEvent();
        void LogCacheClearedEvent(int cacheCount);
        void LogSettingsResetEvent();
        void LogSettingsSavedEvent();
        void LogMenuSortTapEvent();
    }
}
