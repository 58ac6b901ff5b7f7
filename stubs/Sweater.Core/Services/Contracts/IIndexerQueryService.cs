// Stand-in for the indexer library (namespace Sweater.Core): the multi-indexer search contract.
using System.Collections.Generic;
using System.Threading.Tasks;
using Sweater.Core.Models;

namespace Sweater.Core.Services.Contracts
{
    /// <summary>
    /// Runs one query against several indexers and returns their results together.
    /// </summary>
    public interface IIndexerQueryService
    {
        Task<IList<TorrentQueryResult>> Query(Query query);
    }
}
