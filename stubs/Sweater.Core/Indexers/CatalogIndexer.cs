// Stand-in for the indexer library (namespace Sweater.Core): indexers that search catalog.json
// in place of the torrent sites.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using Sweater.Core.Clients.Contracts;
using Sweater.Core.Constants;
using Sweater.Core.Indexers.Contracts;
using Sweater.Core.Models;

namespace Sweater.Core.Indexers
{
    /// <summary>
    /// Base of the stand-in indexers: answers a query from the catalog entries tagged with this
    /// indexer whose names contain every word of the query string, ignoring case.
    /// </summary>
    public abstract class CatalogIndexer : IIndexer
    {
        private const string CatalogFileName = "catalog.json";

        // Parsed once per process; a failed load is cached too, so every later query fails the
        // same way.
        private static readonly Lazy<IReadOnlyList<CatalogEntry>> _catalog =
            new Lazy<IReadOnlyList<CatalogEntry>>(LoadCatalog);

        private readonly Indexer _indexer;
        private readonly IHttpClient _httpClient;

        protected CatalogIndexer(Indexer indexer, IHttpClient httpClient)
        {
            _indexer = indexer;
            _httpClient = httpClient ?? throw new ArgumentNullException(nameof(httpClient));
        }

        /// <summary>
        /// A blank query string matches nothing. Results follow catalog order; paging settings are
        /// ignored. A catalog that cannot be read faults the returned task.
        /// </summary>
        public Task<IEnumerable<TorrentQueryResult>> Query(Query query)
        {
            if (query == null)
            {
                throw new ArgumentNullException(nameof(query));
            }

            try
            {
                return Task.FromResult<IEnumerable<TorrentQueryResult>>(Search(query.QueryString));
            }
            catch (Exception e)
            {
                return Task.FromException<IEnumerable<TorrentQueryResult>>(e);
            }
        }

        private List<TorrentQueryResult> Search(string queryString)
        {
            var words = (queryString ?? string.Empty)
                .Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return new List<TorrentQueryResult>();
            }

            return _catalog.Value
                .Where(entry => entry.Indexer == _indexer && ContainsAll(entry.Name, words))
                .Select(entry => entry.ToResult())
                .ToList();
        }

        private static bool ContainsAll(string name, IEnumerable<string> words)
        {
            return name != null && words.All(word => name.Contains(word, StringComparison.OrdinalIgnoreCase));
        }

        private static IReadOnlyList<CatalogEntry> LoadCatalog()
        {
            var path = Path.Combine(AppContext.BaseDirectory, CatalogFileName);
            var options = new JsonSerializerOptions
            {
                PropertyNameCaseInsensitive = true,
                Converters = { new JsonStringEnumConverter() }
            };

            var entries = JsonSerializer.Deserialize<List<CatalogEntry>>(File.ReadAllText(path), options);
            return entries ?? new List<CatalogEntry>();
        }

        private sealed class CatalogEntry
        {
            public Indexer Indexer { get; set; }

            public string Name { get; set; }

            public string MagnetUri { get; set; }

            public long Size { get; set; }

            public int Seeders { get; set; }

            public int Leechers { get; set; }

            public DateTime? UploadedOn { get; set; }

            // A fresh copy per query, so callers may change results without touching the catalog.
            public TorrentQueryResult ToResult()
            {
                return new TorrentQueryResult
                {
                    Name = Name,
                    MagnetUri = MagnetUri,
                    Size = Size,
                    Seeders = Seeders,
                    Leechers = Leechers,
                    UploadedOn = UploadedOn,
                    Indexer = Indexer
                };
            }
        }
    }
}
