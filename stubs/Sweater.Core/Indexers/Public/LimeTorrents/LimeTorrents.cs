// Stand-in for the indexer library (namespace Sweater.Core): the LimeTorrents indexer, answered from catalog.json.
using System;
using Sweater.Core.Clients.Contracts;
using Sweater.Core.Constants;
using Sweater.Core.Indexers.Public.LimeTorrents.Models;

namespace Sweater.Core.Indexers.Public.LimeTorrents
{
    /// <summary>
    /// Searches the catalog entries tagged LimeTorrents; the site itself is never contacted.
    /// </summary>
    public class LimeTorrents : CatalogIndexer
    {
        private readonly Settings _settings;

        public LimeTorrents(IHttpClient httpClient, Settings settings)
            : base(Indexer.LimeTorrents, httpClient)
        {
            _settings = settings ?? throw new ArgumentNullException(nameof(settings));
        }
    }
}
