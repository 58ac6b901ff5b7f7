/*
 * Puts the Akavache user-account blob cache behind an injectable type. Every member forwards
 * unchanged to one cache instance captured at construction, and nothing is added: there is no
 * fault-tolerant typed read like the one on the local-machine wrapper.
 */
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Concurrency;
using Akavache;
using ShrimpleSearch.Caches.Contracts;

namespace ShrimpleSearch.Caches
{
    public sealed class UserAccountCache : IUserAccountCache
    {
        /// <summary>
        /// Read once at construction; the static property is not consulted again, so this instance
        /// keeps the cache it got then.
        /// </summary>
        private readonly IBlobCache _userAccountCache = BlobCache.UserAccount;

        public void Dispose()
        {
            // Disposes the captured cache itself rather than only releasing the wrapper.
            _userAccountCache.Dispose();
        }

        public IObservable<Unit> Insert(string key, byte[] data, DateTimeOffset? absoluteExpiration = default(DateTimeOffset?))
        {
            return _userAccountCache.Insert(key, data, absoluteExpiration);
        }

        public IObservable<byte[]> Get(string key)
        {
            return _userAccountCache.Get(key);
        }

        public IObservable<IEnumerable<string>> GetAllKeys()
        {
            return _userAccountCache.GetAllKeys();
        }

        public IObservable<DateTimeOffset?> GetCreatedAt(string key)
        {
            return _userAccountCache.GetCreatedAt(key);
        }

        public IObservable<Unit> Flush()
        {
            return _userAccountCache.Flush();
        }

        public IObservable<Unit> Invalidate(string key)
        {
            return _userAccountCache.Invalidate(key);
        }

        public IObservable<Unit> InvalidateAll()
        {
            return _userAccountCache.InvalidateAll();
        }

        public IObservable<Unit> Vacuum()
        {
            return _userAccountCache.Vacuum();
        }

        /// <summary>
        /// Shutdown and Scheduler are the captured cache's own values, so waiting on Shutdown here
        /// waits on that cache's shutdown.
        /// </summary>
        public IObservable<Unit> Shutdown => _userAccountCache.Shutdown;
        public IScheduler Scheduler => _userAccountCache.Scheduler;

        public DateTimeKind? ForcedDateTimeKind
        {
            get => _userAccountCache.ForcedDateTimeKind;
            set => _userAccountCache.ForcedDateTimeKind = value;
        }
    }
}
