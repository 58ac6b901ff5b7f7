/*
 * Starts the mobile ads SDK when the service is built, using the app context and the production
 * app id. After that it hands out plain ad requests and the banner unit ids that the search and
 * settings screens put into their banner views.
 */
using Android.Content;
using Android.Gms.Ads;
using ShrimpleSearch.Services.Contracts;

namespace ShrimpleSearch.Services
{
    public class AdMobService : IAdMobService
    {
        private static readonly string DevAdMobAppId = "ca-app-pub-3940256099942544~3347511713";
        private static readonly string DevBannerUnitId = "ca-app-pub-3940256099942544/6300978111";
        private static readonly string ProdAdMobAppId = "ADMOB_APP_ID_PLACEHOLDER";
        private static readonly string ProdSearchBannerUnitId = "ADMOB_SEARCH_BANNER_UNIT_ID_PLACEHOLDER";
        private static readonly string ProdSettingsBannerUnitId = "ADMOB_SETTINGS_BANNER_UNIT_ID_PLACEHOLDER";
        public AdMobService(Context appContext)
        {
            // Runs on each construction, so every new instance initializes the SDK again with the
            // same app id.
            MobileAds.Initialize(appContext, ProdAdMobAppId);
        }

        public AdRequest GetAddRequest()
        {
            // Builds a request with no keywords, targeting or extras, and each call returns a new
            // object.
            return new AdRequest.Builder().Build();
        }

        public string SearchBannerUnitId => ProdSearchBannerUnitId;
        public string SettingsBannerUnitId => ProdSettingsBannerUnitId;
    }
}
