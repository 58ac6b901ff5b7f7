/*
 * Extends Akavache's blob cache contract with a typed read that returns a default value instead of
 * throwing.
 */
using System.Threading.Tasks;
using Akavache;

namespace ShrimpleSearch.Caches.Contracts
{
    public interface ILocalMachineCache : IBlobCache
    {
        Task<T> TryGetObject<T>(string key);
    }
}
