/*
 * Turns user actions on the search and settings screens into named events and sends them through
 * the injected analytics service. Each public method picks one member of the private event enum,
 * and that member's name, as written, becomes the event name, so renaming a member changes what
 * gets reported. Sending runs on the thread pool, so callers never wait for the analytics call.
 */
using System.Threading.Tasks;
using Android.OS;
using ShrimpleSearch.Services.Contracts;

namespace ShrimpleSearch.Services
{
    public class AnalyticsService : IAnalyticsService
    {
        private readonly IFirebaseAnalyticsService _firebaseAnalyticsService;

        public AnalyticsService(IFirebaseAnalyticsService firebaseAnalyticsService)
        {
            _firebaseAnalyticsService = firebaseAnalyticsService;
        }

        /// <summary>
        /// Names reach analytics through ToString exactly as spelled, so SETTINGS_SAVED is logged
        /// as "SETTINGS_SAVED". Reordering the members changes no event name.
        /// </summary>
        private enum AnalyticEvents
        {
            SEARCH,
            DOWNLOAD_BUTTON_TAPPED,
            COPY_BUTTON_TAPPED,
            MENU_SETTINGS_TAPPED,
            NO_TORRENT_APP_FOUND,
            SETTINGS_RESET,
            SETTINGS_SAVED,
            SETTINGS_REMOVE_ADS_BUTTON_TAPPED,
            SEARCH_REMOVE_ADS_BUTTON_TAPPED,
            MENU_SORT_TAPPED,
            CACHE_CLEARED
        }

        private void LogEvent(AnalyticEvents events, Bundle bundle = null)
        {
            // The task is neither awaited nor observed, so an exception from the analytics call
            // never reaches the caller. Events logged close together may also be sent in a
            // different order than they were logged.
            Task.Run(() => _firebaseAnalyticsService.LogEvent(events.ToString(), bundle));
        }

        public void LogSearchEvent()
        {
            LogEvent(AnalyticEvents.SEARCH);
        }

        public void LogDownloadButtonTapEvent()
        {
            LogEvent(AnalyticEvents.DOWNLOAD_BUTTON_TAPPED);
        }

        public void LogCopyButtonTapEvent()
        {
            LogEvent(AnalyticEvents.COPY_BUTTON_TAPPED);
        }

        public void LogNoTorrentAppFoundEvent()
        {
            LogEvent(AnalyticEvents.NO_TORRENT_APP_FOUND);
        }

        public void LogSettingsRemoveAdsButtonTapped()
        {
            LogEvent(AnalyticEvents.SETTINGS_REMOVE_ADS_BUTTON_TAPPED);
        }

        public void LogSearchRemoveAdsButtonTapped()
        {
            LogEvent(AnalyticEvents.SEARCH_REMOVE_ADS_BUTTON_TAPPED);
        }

        public void LogMenuSettingsTapEvent()
        {
            LogEvent(AnalyticEvents.MENU_SETTINGS_TAPPED);
        }

        public void LogCacheClearedEvent(int cacheCount)
        {
            var bundle = new Bundle();
            // The count travels as an int under the key CACHE_COUNT together with the
            // CACHE_CLEARED event. Every other event sends a null bundle.
            bundle.PutInt("CACHE_COUNT", cacheCount);
            LogEvent(AnalyticEvents.CACHE_CLEARED, bundle);
        }

        public void LogSettingsResetEvent()
        {
            LogEvent(AnalyticEvents.SETTINGS_RESET);
        }

        public void LogSettingsSavedEvent()
        {
            LogEvent(AnalyticEvents.SETTINGS_SAVED);
        }

        public void LogMenuSortTapEvent()
        {
            LogEvent(AnalyticEvents.MENU_SORT_TAPPED);
        }
    }
}
