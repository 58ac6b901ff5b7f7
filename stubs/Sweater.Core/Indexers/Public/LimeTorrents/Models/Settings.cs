// Stand-in for the indexer library (namespace Sweater.Core): configuration of the LimeTorrents indexer.
namespace Sweater.Core.Indexers.Public.LimeTorrents.Models
{
    /// <summary>
    /// Where the LimeTorrents site lives and how many result pages to read (unused by the stand-in).
    /// </summary>
    public class Settings
    {
        public string BaseUrl { get; set; }

        public int MaxPages { get; set; }
    }
}
