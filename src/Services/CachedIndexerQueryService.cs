/*
 * Wraps an indexer query service with a persisted cache of results keyed by query string. The
 * whole cache is one object stored under a single key in the local machine cache. It is loaded on
 * each call and written back whole, with an expiry of now plus the user's cache time. A cached
 * query string is served from that object unless the caller forces a refresh. Otherwise the
 * underlying service runs and its results are added. The same object also supplies per-query
 * result counts for typeahead suggestions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using Akavache;
using ShrimpleSearch.Caches.Contracts;
using ShrimpleSearch.Models;
using ShrimpleSearch.Repositories.Contracts;
using ShrimpleSearch.Services.Contracts;
using Sweater.Core.Constants;
using Sweater.Core.Models;
using Sweater.Core.Services.Contracts;
using Unit = System.Reactive.Unit;

namespace ShrimpleSearch.Services
{
    public class CachedIndexerQueryService : ICachedIndexerQueryService
    {
        private readonly IIndexerQueryService _queryService;
        private readonly ILocalMachineCache _localMachineCacheService;
        private readonly IUserSettingsRepository _userSettingsRepository;

        private readonly string _queryCacheKey;
        /// <summary>
        /// -1 means the setting has not been read yet. The first value read is kept for the
        /// lifetime of this instance.
        /// </summary>
        private          int    _cacheTimeMinutes = -1;

        public CachedIndexerQueryService(IIndexerQueryService queryService, ILocalMachineCache localMachineCacheService,
                                         IUserSettingsRepository userSettingsRepository, string queryCacheKey)
        {
            _queryService            = queryService;
            _localMachineCacheService = localMachineCacheService;
            _userSettingsRepository  = userSettingsRepository;
            _queryCacheKey           = queryCacheKey;
        }

        private async Task<int> GetCacheTimeout()
        {
            // Zero counts as already loaded, so only a negative value triggers the settings read.
            if (_cacheTimeMinutes >= 0)
                return _cacheTimeMinutes;

            var               userSettings = await _userSettingsRepository.GetUserSettings();
            _cacheTimeMinutes = userSettings.CacheTimespanMinutes;
            return _cacheTimeMinutes;
        }

        public async Task<IList<TorrentQueryResult>> Query(Query query, bool queryAndUpdateCache = false)
        {
            var cacheTimeMinutes = await GetCacheTimeout();
            // Every write sets the expiry of the entire cache, not just one query. Example: with a
            // 30 minute setting, a call 20 minutes after the last write moves the expiry to 50
            // minutes after that write.
            var offset           = DateTimeOffset.Now.Add(TimeSpan.FromMinutes(cacheTimeMinutes));
            var queryString       = query.QueryString;

            var queryCache = await GetQueryCache();
            // A forced refresh skips the cached copy even when results exist for this string.
            if (queryCache.HasItemsForQueryString(queryString) && !queryAndUpdateCache)
            {
                // A hit still rewrites the cache. Serving a query therefore extends the whole
                // cache's expiry and stamps that query as last updated.
                queryCache.SetLastUpdated(queryString);
                await PersistQueryCache(queryCache, offset);
                return queryCache.GetItemsForQueryString(queryString);
            }

            var results = await _queryService.Query(query);
            // The caller receives whatever AddQueryResults returns, not the raw service results.
            results = queryCache.AddQueryResults(queryString, results);
            await PersistQueryCache(queryCache, offset);
            return results;
        }

        private static IList<TorrentQueryResult> FilterNoSeederResults(IEnumerable<TorrentQueryResult> torrentQueryResults)
        {
            return torrentQueryResults.Where(n => n.Seeders > 0).ToList();
        }

        private async Task PersistQueryCache(QueryCache queryCache, DateTimeOffset offset)
        {
            await _localMachineCacheService.InsertObject(_queryCacheKey, queryCache, offset);
        }

        private async Task<QueryCache> GetQueryCache()
        {
            var queryCache = await _localMachineCacheService.TryGetObject<QueryCache>(_queryCacheKey);
            // When nothing is stored under the key, the service starts from an empty cache, so the
            // query goes to the indexers.
            return queryCache ?? new QueryCache();
        }

        public async Task<int> GetQueryCacheCount()
        {
            var queryCache = await GetQueryCache();
            return queryCache.Count;
        }

        /// <summary>
        /// Builds one suggestion per cached query string. Each count is taken after dropping
        /// zero-seeder results when the user hides them, the same filter the search view model
        /// applies.
        /// </summary>
        public async Task<IList<QueryCacheTypeaheadItem>> GetTypeaheadItems()
        {
            var queryCache   = await GetQueryCache();
            var userSettings = await _userSettingsRepository.GetUserSettings();
            return queryCache.QueryStrings.Select(queryString =>
                                                  {
                                                      var items = queryCache.GetItemsForQueryString(queryString);
                                                      if (userSettings.HideNoSeederResults)
                                                          items = FilterNoSeederResults(items);

                                                      return new QueryCacheTypeaheadItem
                                                      {
                                                          Query = queryString,
                                                          Count = items.Count
                                                      };
                                                  })
                             .ToList();
        }
    }
}
