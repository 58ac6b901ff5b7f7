// Stand-in for the indexer library (namespace Sweater.Core): the LeetX indexer, answered from catalog.json.
using System;
using Sweater.Core.Clients.Contracts;
using Sweater.Core.Constants;
using Sweater.Core.Indexers.Public.LeetX.Models;

namespace Sweater.Core.Indexers.Public.LeetX
{
    /// <summary>
    /// Searches the catalog entries tagged LeetX; the site itself is never contacted.
    /// </summary>
    public class LeetX : CatalogIndexer
    {
        private readonly Settings _settings;

        public LeetX(IHttpClient httpClient, Settings settings)
            : base(Indexer.LeetX, httpClient)
        {
            _settings = settings ?? throw new ArgumentNullException(nameof(settings));
        }
    }
}
