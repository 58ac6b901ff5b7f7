// Stand-in for the indexer library (namespace Sweater.Core): the Nyaa indexer, answered from catalog.json.
using System;
using Sweater.Core.Clients.Contracts;
using Sweater.Core.Constants;
using Sweater.Core.Indexers.Public.Nyaa.Models;

namespace Sweater.Core.Indexers.Public.Nyaa
{
    /// <summary>
    /// Searches the catalog entries tagged Nyaa; the site itself is never contacted.
    /// </summary>
    public class Nyaa : CatalogIndexer
    {
        private readonly Settings _settings;

        public Nyaa(IHttpClient httpClient, Settings settings)
            : base(Indexer.Nyaa, httpClient)
        {
            _settings = settings ?? throw new ArgumentNullException(nameof(settings));
        }
    }
}
