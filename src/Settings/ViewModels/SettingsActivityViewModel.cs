/*
 * An Android architecture-components view model for the settings screen that hands work to
 * injected services: billing for the remove-ads purchase, ad configuration, analytics events, user
 * settings and the query cache. Most data calls follow one pattern: they report any exception to
 * the crash service and rethrow it. The purchase checks and purchase clearing instead log failures
 * and carry on. The theme options, default theme and default cache lifetime are values given at
 * construction and returned unchanged.
 */
using Akavache;
using Android.Arch.Lifecycle;
using Android.Gms.Ads;
using Plugin.InAppBilling;
using ShrimpleSearch.Caches.Contracts;
using ShrimpleSearch.Models;
using ShrimpleSearch.Repositories.Contracts;
using ShrimpleSearch.Services.Contracts;
using Sweater.Core.Services.Contracts;
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Threading.Tasks;
using static Android.Arch.Lifecycle.Lifecycle;

namespace ShrimpleSearch.Settings.ViewModels
{
    public sealed class SettingsActivityViewModel : ViewModel
    {
        private readonly IUserSettingsRepository _userSettingsRepository;
        private readonly ILocalMachineCache _localMachineCache;
        private readonly IAnalyticsService _analyticsService;
        private readonly ICrashlyticsService _crashlyticsService;
        private readonly IBillingService _billingService;
        private readonly ILogService<SettingsActivityViewModel> _logService;
        private readonly IAdMobService _adMobService;
        private readonly ICachedIndexerQueryService _cachedIndexerQueryService;

        /// <summary>
        /// Held as given; GetThemeOptions returns this same list instance.
        /// </summary>
        private readonly IList<ThemeOption> _themeOptions;
        private readonly string _queryCacheKey;

        public SettingsActivityViewModel(
            IUserSettingsRepository userSettingsRepository,
            ILocalMachineCache localMachineCache,
            IAnalyticsService analyticsService,
            ICrashlyticsService crashlyticsService,
            IBillingService billingService,
            ILogService<SettingsActivityViewModel> logService,
            IAdMobService adMobService,
            ICachedIndexerQueryService cachedIndexerQueryService,
            IList<ThemeOption> themeOptions,
            int defaultThemeResourceId,
            int defaultCacheTimespanMinutes,
            string queryCacheKey)
        {
            _userSettingsRepository = userSettingsRepository;
            _localMachineCache = localMachineCache;
            _analyticsService = analyticsService;
            _crashlyticsService = crashlyticsService;
            _billingService = billingService;
            _logService = logService;
            _adMobService = adMobService;
            _cachedIndexerQueryService = cachedIndexerQueryService;
            _themeOptions = themeOptions;

            DefaultCacheTimespanMinutes = defaultCacheTimespanMinutes;
            _queryCacheKey = queryCacheKey;

            DefaultThemeResourceId = defaultThemeResourceId;
        }

        /// <summary>
        /// Neither default is read inside this class; both are only exposed to the screen.
        /// </summary>
        public int DefaultThemeResourceId { get; }
        public int DefaultCacheTimespanMinutes { get; }

        /// <summary>
        /// Has no error handling, so billing failures reach the caller.
        /// </summary>
        public async Task<bool> PurchaseRemoveAdsProduct() => await _billingService.PurchaseRemoveAdsProduct();

        /// <summary>
        /// Has the same body as HasPurchasedRemoveAdsProduct below: a failure is logged and
        /// answered with true.
        /// </summary>
        public async Task<bool> HasPurchaseRemoveAdsProduct()
        {
            try
            {
                return await _billingService.HasPurchasedRemoveAdsProduct();
            }
            catch (Exception e)
            {
                _logService.LogError("An unexpected exception occured", e);

                return true; // Assume purchased and hide the add button
            }
        }
        /// <summary>
        /// Lets the screen log through the same log service the view model uses for its own
        /// failures.
        /// </summary>
        public void LogError(string message, Exception exception = null) => _logService.LogError(message, exception);

        /// <summary>
        /// The count is taken when this method runs, so calling it before ClearCache reports the
        /// queries about to be removed. If counting fails, the exception propagates and no event is
        /// logged.
        /// </summary>
        public async Task LogCacheClearedEvent()
        {
            var cachedQueryCount = await GetCachedQueryCount();

            _analyticsService.LogCacheClearedEvent(cachedQueryCount);
        }

        public void LogSettingsResetEvent() => _analyticsService.LogSettingsResetEvent();
        public void LogSettingsRemoveAdsButtonTapped() => _analyticsService.LogSettingsRemoveAdsButtonTapped();
        public IList<ThemeOption> GetThemeOptions() => _themeOptions;

        /// <summary>
        /// Failures are logged and swallowed, so the returned task completes either way.
        /// </summary>
        public async Task ClearAllPurchases()
        {
            try
            {
                await _billingService.ClearRemoveAdsProductPurchase();
            }
            catch(Exception e)
            {
                _logService.LogError("Failed to clear purchases", e);
            }
        }

        /// <summary>
        /// Exceptions are reported to the crash service and then rethrown to the caller.
        /// </summary>
        public async Task<int> GetCachedQueryCount()
        {
            try
            {
                return await _cachedIndexerQueryService.GetQueryCacheCount();
            }
            catch(Exception e)
            {
                _crashlyticsService.LogException(e);

                throw e;
            }
        }

        public async Task ClearCache()
        {
            try
            {
                // Clears the cache by overwriting the entry under the query cache key with an
                // empty QueryCache, rather than removing the key.
                await _localMachineCache.InsertObject(_queryCacheKey, new QueryCache());
            }
            catch(Exception e)
            {
                _crashlyticsService.LogException(e);

                throw e;
            }
        }

        /// <summary>
        /// Uses the same report-and-rethrow handling as GetCachedQueryCount.
        /// </summary>
        public async Task<UserSettings> GetUserSettings()
        {
            try
            {
                return await _userSettingsRepository.GetUserSettings();

            }
            catch (Exception e)
            {
                _crashlyticsService.LogException(e);

                throw e;
            }
        }

        /// <summary>
        /// Failures are handled the same way as in GetUserSettings.
        /// </summary>
        public async Task<UserSettings> GetDefaultUserSettings()
        {
            try
            {
                return await _userSettingsRepository.GetDefaultUserSettings();

            }
            catch (Exception e)
            {
                _crashlyticsService.LogException(e);

                throw e;
            }
        }

        /// <summary>
        /// Returns the ad service's banner unit id directly; nothing here caches it.
        /// </summary>
        public string GetAdBannerUnitId() => _adMobService.SettingsBannerUnitId;
        public AdRequest GetAdRequest() => _adMobService.GetAddRequest();
        /// <summary>
        /// Failures are reported through the log service, not the crash service.
        /// </summary>
        public async Task<bool> HasPurchasedRemoveAdsProduct()
        {
            try
            {
                return await _billingService.HasPurchasedRemoveAdsProduct();
            }
            catch (Exception e)
            {
                _logService.LogError("An unexpected exception occured", e);

                return true; // Assume purchased and hide the add button
            }
        }
    }
}
