// Stand-in for the indexer library (namespace Sweater.Core): the default HTTP client.
using Sweater.Core.Clients.Contracts;

namespace Sweater.Core.Clients
{
    /// <summary>
    /// Default IHttpClient; the stand-in indexers never make requests through it.
    /// </summary>
    public class HttpClientWrapper : IHttpClient
    {
    }
}
