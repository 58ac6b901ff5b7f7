// Stand-in for the indexer library (namespace Sweater.Core): configuration of the Rarbg indexer.
namespace Sweater.Core.Indexers.Public.Rarbg.Models
{
    /// <summary>
    /// Where the Rarbg API lives and the app id sent with each request (unused by the stand-in).
    /// </summary>
    public class Settings
    {
        public string BaseUrl { get; set; }

        public string AppId { get; set; }
    }
}
