// Stand-in for the indexer library (namespace Sweater.Core): the HTTP client handed to indexers.
namespace Sweater.Core.Clients.Contracts
{
    /// <summary>
    /// The HTTP client an indexer is given. The stand-in indexers search a local catalog, so no
    /// members are needed.
    /// </summary>
    public interface IHttpClient
    {
    }
}
