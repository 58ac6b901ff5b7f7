// Stand-in for the indexer library (namespace Sweater.Core): configuration of the Nyaa indexer.
namespace Sweater.Core.Indexers.Public.Nyaa.Models
{
    /// <summary>
    /// Where the Nyaa site lives and how many result pages to read (unused by the stand-in).
    /// </summary>
    public class Settings
    {
        public string BaseUrl { get; set; }

        public int MaxPages { get; set; }
    }
}
