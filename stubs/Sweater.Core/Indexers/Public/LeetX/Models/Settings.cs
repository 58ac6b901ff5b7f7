// Stand-in for the indexer library (namespace Sweater.Core): configuration of the LeetX indexer.
namespace Sweater.Core.Indexers.Public.LeetX.Models
{
    /// <summary>
    /// Where the LeetX site lives and how many result pages to read (unused by the stand-in).
    /// </summary>
    public class Settings
    {
        public string BaseUrl { get; set; }

        public int MaxPages { get; set; }
    }
}
