// Stand-in for the indexer library (namespace Sweater.Core): the sort directions.
namespace Sweater.Core.Constants
{
    /// <summary>
    /// The direction used by SortTorrentQueryResults.
    /// </summary>
    public enum SortOrder
    {
        Ascending,
        Descending
    }
}
