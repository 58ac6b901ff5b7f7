/*
 * Supplies an ad request plus the banner unit ids for the search and settings screens.
 */
using Android.Gms.Ads;

namespace ShrimpleSearch.Services.Contracts
{
    public interface IAdMobService
    {
        AdRequest GetAddRequest();
        string SearchBannerUnitId { get; }
        string SettingsBannerUnitId { get; }
    }
}
