using Akavache;

namespace ShrimpleSearch.Caches.Contracts
{
    /// <summary>
    /// The blob cache that holds the user's own data, such as saved settings.
    /// </summary>
    public interface IUserAccountCache : IBlobCache
    {
    }
}
