// Stand-in for the indexer library (namespace Sweater.Core): configuration of the Zooqle indexer.
namespace Sweater.Core.Indexers.Public.Zooqle.Models
{
    /// <summary>
    /// Where the Zooqle site lives and how many result pages to read (unused by the stand-in).
    /// </summary>
    public class Settings
    {
        public string BaseUrl { get; set; }

        public int MaxPages { get; set; }
    }
}
