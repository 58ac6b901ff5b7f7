// Stand-in for the indexer library (namespace Sweater.Core): configuration of the ThePirateBay indexer.
namespace Sweater.Core.Indexers.Public.ThePirateBay.Models
{
    /// <summary>
    /// Where the ThePirateBay site lives and how many result pages to read (unused by the stand-in).
    /// </summary>
    public class Settings
    {
        public string BaseUrl { get; set; }

        public int MaxPages { get; set; }
    }
}
