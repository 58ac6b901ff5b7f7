/*
 * Runs indexer queries with caching: Query returns results and takes a flag that defaults to false
 * for querying and updating the cache, while the other two members read typeahead items and the
 * cache count.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ShrimpleSearch.Models;
using Sweater.Core.Constants;
using Sweater.Core.Models;

namespace ShrimpleSearch.Services.Contracts
{
    public interface ICachedIndexerQueryService
    {
        Task<IList<TorrentQueryResult>> Query(Query query, bool queryAndUpdateCache = false);
        Task<IList<QueryCacheTypeaheadItem>> GetTypeaheadItems();
        Task<int> GetQueryCacheCount();
    }
}
