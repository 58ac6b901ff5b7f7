// Stand-in for the indexer library (namespace Sweater.Core): queries several indexers at once.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Sweater.Core.Constants;
using Sweater.Core.Indexers.Contracts;
using Sweater.Core.Models;
using Sweater.Core.Services.Contracts;

namespace Sweater.Core.Services
{
    /// <summary>
    /// Asks every indexer named by the query concurrently. A failing indexer is logged and
    /// contributes nothing, so the others' results still come back.
    /// </summary>
    public class IndexerQueryService : IIndexerQueryService
    {
        private readonly Func<Indexer, IIndexer> _indexerFactory;
        private readonly ILogService<IndexerQueryService> _logService;

        public IndexerQueryService(Func<Indexer, IIndexer> indexerFactory, ILogService<IndexerQueryService> logService)
        {
            _indexerFactory = indexerFactory ?? throw new ArgumentNullException(nameof(indexerFactory));
            _logService = logService ?? throw new ArgumentNullException(nameof(logService));
        }

        /// <summary>
        /// Results come in the order of query.Indexers, each indexer's own results in the order it
        /// gave them. Null or empty Indexers gives an empty list.
        /// </summary>
        public async Task<IList<TorrentQueryResult>> Query(Query query)
        {
            if (query == null)
            {
                throw new ArgumentNullException(nameof(query));
            }

            var indexers = query.Indexers ?? Array.Empty<Indexer>();
            var tasks = indexers
                .Select(indexer => Task.Run(() => QueryIndexer(indexer, query)))
                .ToList();

            var resultsPerIndexer = await Task.WhenAll(tasks);
            return resultsPerIndexer.SelectMany(results => results).ToList();
        }

        private async Task<IList<TorrentQueryResult>> QueryIndexer(Indexer indexer, Query query)
        {
            try
            {
                _logService.LogDebug($"Querying indexer {indexer}");

                var instance = _indexerFactory(indexer)
                    ?? throw new InvalidOperationException($"No implementation was returned for indexer {indexer}.");
                var results = await instance.Query(query);
                return results?.ToList() ?? new List<TorrentQueryResult>();
            }
            catch (Exception e)
            {
                _logService.LogError($"Indexer {indexer} failed and returned no results", e);
                return new List<TorrentQueryResult>();
            }
        }
    }
}
