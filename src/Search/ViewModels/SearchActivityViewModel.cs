/*
 * Gives the search screen one entry point for searches, typeahead suggestions, settings updates,
 * the remove-ads purchase, ad setup and analytics, each delegated to an injected service. A search
 * goes to the cached indexer service with the user's enabled indexers. Results without seeders may
 * then be dropped, depending on a user setting, and the rest are sorted. Failures while searching
 * or saving settings go to Crashlytics and are rethrown. A failed purchase check is logged and
 * reported as purchased.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Gms.Ads;
using Android.OS;
using Android.Runtime;
using Android.Widget;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Arch.Lifecycle;
using ShrimpleSearch.Models;
using ShrimpleSearch.Repositories.Contracts;
using ShrimpleSearch.Services.Contracts;
using Sweater.Core.Constants;
using Sweater.Core.Extensions;
using Sweater.Core.Models;
using Sweater.Core.Services.Contracts;

namespace ShrimpleSearch.Search.ViewModels
{
    public sealed class SearchActivityViewModel : ViewModel
    {
        #region fields

        private readonly ICachedIndexerQueryService              _indexerQueryService;
        private readonly IUserSettingsRepository                 _userSettingsRepository;
        private readonly IAnalyticsService                       _analyticsService;
        private readonly ICrashlyticsService                     _crashlyticsService;
        private readonly IBillingService                         _billingService;
        private readonly IAdMobService                           _adMobService;
        private readonly ILogService<SearchActivityViewModel> _logService;

        #endregion fields

        #region public methods

        public SearchActivityViewModel(ICachedIndexerQueryService indexerQueryService, IUserSettingsRepository userSettingsRepository,
                                       IAnalyticsService analyticsService, ICrashlyticsService crashlyticsService,
                                       IBillingService billingService, IAdMobService adMobService,
                                       ILogService<SearchActivityViewModel> logService)
        {
            _indexerQueryService    = indexerQueryService;
            _userSettingsRepository = userSettingsRepository;
            _analyticsService       = analyticsService;
            _crashlyticsService     = crashlyticsService;
            _billingService         = billingService;
            _adMobService           = adMobService;
            _logService             = logService;
        }

        /// <summary>
        /// Any exception from the billing check is logged and answered with true, so a billing
        /// failure is treated as purchased.
        /// </summary>
        public async Task<bool> HasPurchasedRemoveAdsProduct()
        {
            try
            {
                var result = await _billingService.HasPurchasedRemoveAdsProduct();
                return result;
            }
            catch (Exception e)
            {
                _logService.LogError("An unexpected exception occured", e);

                return true;
            }
        }

        /// <summary>
        /// Exceptions from the purchase are not caught here and reach the caller.
        /// </summary>
        public async Task<bool> PurchaseRemoveAdsProduct()
        {
            var purchaseResult = await _billingService.PurchaseRemoveAdsProduct();
            return purchaseResult;
        }

        public void LogSearchRemoveAdsButtonTapped()
        {
            _analyticsService.LogSearchRemoveAdsButtonTapped();
        }

        public void LogDownloadButtonTapEvent()
        {
            _analyticsService.LogDownloadButtonTapEvent();
        }

        public void LogCopyButtonTapEvent()
        {
            _analyticsService.LogCopyButtonTapEvent();
        }

        public void LogNoTorrentAppFoundEvent()
        {
            _analyticsService.LogNoTorrentAppFoundEvent();
        }

        public void LogMenuSettingsTapEvent()
        {
            _analyticsService.LogMenuSettingsTapEvent();
        }

        public void LogMenuSortTapEvent()
        {
            _analyticsService.LogMenuSortTapEvent();
        }

        public void LogError(string message, Exception exception = null)
        {
            _logService.LogError(message, exception);
        }

        /// <summary>
        /// The search event is logged before the try, so it is recorded even when the search fails.
        /// clearCache is passed to the cached service as its queryAndUpdateCache flag, which forces
        /// a fresh query instead of a cache hit.
        /// </summary>
        public async Task<IList<TorrentQueryResult>> Query(string query, SortField sortField = SortField.Seeders,
                                                           SortOrder sortOrder = SortOrder.Descending, bool clearCache = false)
        {
            _analyticsService.LogSearchEvent();

            try
            {
                var indexers = await _userSettingsRepository.GetEnabledIndexers();
                // Enabled indexers are read from settings on every search. The same sort field and
                // order go both into the query and into the final sort below.
                var results = await _indexerQueryService.Query(new Sweater.Core.Models.Query
                {
                    Indexers    = indexers.ToArray(),
                    QueryString = query,
                    SortField   = sortField,
                    SortOrder   = sortOrder
                }, clearCache);

                var userSettings = await _userSettingsRepository.GetUserSettings();
                // Drops zero-seeder results when the setting is on. This runs after the cached
                // service has already stored its results, so the cache still holds them.
                if (userSettings.HideNoSeederResults)
                    results = results.Where(n => n.Seeders > 0)
                                     .ToList();

                return results.SortTorrentQueryResults(sortField, sortOrder);
            }
            catch (Exception e)
            {
                _crashlyticsService.LogException(e);
                throw;
            }
        }

        public async Task<IList<QueryCacheTypeaheadItem>> GetCachedQueryItems()
        {
            var items = await _indexerQueryService.GetTypeaheadItems();
            return items;
        }

        public string GetAdBannerUnitId()
        {
            return _adMobService.SearchBannerUnitId;
        }

        public AdRequest GetAdRequest()
        {
            return _adMobService.GetAddRequest();
        }

        /// <summary>
        /// Returns false without writing when the new settings equal the stored ones. Otherwise it
        /// saves them, updates the app-wide theme id and logs the save. It then returns true only
        /// if the theme id changed. Example: changing only the cache time saves and returns false,
        /// while changing the theme returns true.
        /// </summary>
        public async Task<bool> UpdateUserSettings(UserSettings newUserSettings)
        {
            try
            {
                var persistedSettings = await _userSettingsRepository.GetUserSettings();
                if (persistedSettings.Equals(newUserSettings))
                {
                    return false;
                }

                await _userSettingsRepository.UpdateUserSettings(newUserSettings);
                // The app-wide theme id is set only after the save completes, so a failed save
                // leaves it unchanged.
                App.ThemeId = newUserSettings.ThemeId;

                _analyticsService.LogSettingsSavedEvent();
                return persistedSettings.ThemeId != newUserSettings.ThemeId;
            }
            catch (Exception e)
            {
                _crashlyticsService.LogException(e);
                throw;
            }
        }

        #endregion public methods
    }
}
