// Stand-in for the indexer library (namespace Sweater.Core): a search request.
using Sweater.Core.Constants;

namespace Sweater.Core.Models
{
    /// <summary>
    /// A search: the text to look for, the indexers to ask and the preferred sort.
    /// </summary>
    public class Query
    {
        public Indexer[] Indexers { get; set; }

        public string QueryString { get; set; }

        public SortField SortField { get; set; }

        public SortOrder SortOrder { get; set; }
    }
}
