// Stand-in for the indexer library (namespace Sweater.Core): the Rarbg indexer, answered from catalog.json.
using System;
using Sweater.Core.Clients.Contracts;
using Sweater.Core.Constants;
using Sweater.Core.Indexers.Public.Rarbg.Models;

namespace Sweater.Core.Indexers.Public.Rarbg
{
    /// <summary>
    /// Searches the catalog entries tagged Rarbg; the site itself is never contacted.
    /// </summary>
    public class Rarbg : CatalogIndexer
    {
        private readonly Settings _settings;

        public Rarbg(IHttpClient httpClient, Settings settings)
            : base(Indexer.Rarbg, httpClient)
        {
            _settings = settings ?? throw new ArgumentNullException(nameof(settings));
        }
    }
}
