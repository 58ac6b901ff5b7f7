// Stand-in for the indexer library (namespace Sweater.Core): the ThePirateBay indexer, answered from catalog.json.
using System;
using Sweater.Core.Clients.Contracts;
using Sweater.Core.Constants;
using Sweater.Core.Indexers.Public.ThePirateBay.Models;

namespace Sweater.Core.Indexers.Public.ThePirateBay
{
    /// <summary>
    /// Searches the catalog entries tagged ThePirateBay; the site itself is never contacted.
    /// </summary>
    public class ThePirateBay : CatalogIndexer
    {
        private readonly Settings _settings;

        public ThePirateBay(IHttpClient httpClient, Settings settings)
            : base(Indexer.ThePirateBay, httpClient)
        {
            _settings = settings ?? throw new ArgumentNullException(nameof(settings));
        }
    }
}
