// Stand-in for the indexer library (namespace Sweater.Core): the Zooqle indexer, answered from catalog.json.
using System;
using Sweater.Core.Clients.Contracts;
using Sweater.Core.Constants;
using Sweater.Core.Indexers.Public.Zooqle.Models;

namespace Sweater.Core.Indexers.Public.Zooqle
{
    /// <summary>
    /// Searches the catalog entries tagged Zooqle; the site itself is never contacted.
    /// </summary>
    public class Zooqle : CatalogIndexer
    {
        private readonly Settings _settings;

        public Zooqle(IHttpClient httpClient, Settings settings)
            : base(Indexer.Zooqle, httpClient)
        {
            _settings = settings ?? throw new ArgumentNullException(nameof(settings));
        }
    }
}
