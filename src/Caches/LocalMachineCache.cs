/*
 * Puts the Akavache local-machine blob cache behind an injectable type. Every IBlobCache member
 * forwards unchanged to one cache instance captured at construction, so callers see that cache's
 * own observable behavior. The only added logic is TryGetObject, which turns any failed typed read
 * into a default value that callers can await without a try block.
 */
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Akavache;
using ShrimpleSearch.Caches.Contracts;

namespace ShrimpleSearch.Caches
{
    public sealed class LocalMachineCache : ILocalMachineCache
    {
        /// <summary>
        /// Read once when the wrapper is constructed; whatever BlobCache.LocalMachine returns at
        /// that moment backs this instance for its whole life.
        /// </summary>
        private readonly IBlobCache _localMachineCache = BlobCache.LocalMachine;

        public void Dispose()
        {
            // Disposes the captured Akavache cache itself, not just this wrapper.
            _localMachineCache.Dispose();
        }

        public IObservable<Unit> Insert(string key, byte[] data, DateTimeOffset? absoluteExpiration = default(DateTimeOffset?))
        {
            return _localMachineCache.Insert(key, data, absoluteExpiration);
        }

        public IObservable<byte[]> Get(string key)
        {
            return _localMachineCache.Get(key);
        }

        public IObservable<IEnumerable<string>> GetAllKeys()
        {
            return _localMachineCache.GetAllKeys();
        }

        public IObservable<DateTimeOffset?> GetCreatedAt(string key)
        {
            return _localMachineCache.GetCreatedAt(key);
        }

        public IObservable<Unit> Flush()
        {
            return _localMachineCache.Flush();
        }

        public IObservable<Unit> Invalidate(string key)
        {
            return _localMachineCache.Invalidate(key);
        }

        public IObservable<Unit> InvalidateAll()
        {
            return _localMachineCache.InvalidateAll();
        }

        public IObservable<Unit> Vacuum()
        {
            return _localMachineCache.Vacuum();
        }

        public IObservable<Unit> Shutdown => _localMachineCache.Shutdown;
        public IScheduler Scheduler => _localMachineCache.Scheduler;

        public DateTimeKind? ForcedDateTimeKind
        {
            get => _localMachineCache.ForcedDateTimeKind;
            set => _localMachineCache.ForcedDateTimeKind = value;
        }

        public async Task<T> TryGetObject<T>(string key)
        {
            try
            {
                // Uses Akavache's GetObject extension on this wrapper, so the bytes come through
                // Get on the captured cache and are deserialized to T.
                return await this.GetObject<T>(key);
            }
            catch
            {
                // Any exception from the read or the deserialization lands here and yields
                // default(T), which is null for reference types and zero for numbers, so a caller
                // cannot tell a failed read from a stored default value.
                return default(T);
            }
        }
    }
}
