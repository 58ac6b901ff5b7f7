// Stand-in for the indexer library (namespace Sweater.Core): the fields results can be sorted by.
namespace Sweater.Core.Constants
{
    /// <summary>
    /// The result field used by SortTorrentQueryResults.
    /// </summary>
    public enum SortField
    {
        Title,
        Seeders,
        Leechers,
        Size,
        Indexer
    }
}
