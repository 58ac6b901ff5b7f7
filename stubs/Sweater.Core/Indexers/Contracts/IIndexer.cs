// Stand-in for the indexer library (namespace Sweater.Core): the contract of a single indexer.
using System.Collections.Generic;
using System.Threading.Tasks;
using Sweater.Core.Models;

namespace Sweater.Core.Indexers.Contracts
{
    /// <summary>
    /// One torrent site that can be searched.
    /// </summary>
    public interface IIndexer
    {
        Task<IEnumerable<TorrentQueryResult>> Query(Query query);
    }
}
