// Stand-in for the Akavache library (not served by the NuGet registry): the blob cache interface.
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Concurrency;

namespace Akavache
{
    /// <summary>
    /// An asynchronous key-value store of byte arrays.
    /// </summary>
    public interface IBlobCache : IDisposable
    {
        /// <summary>
        /// Inserts or replaces the data stored under a key.
        /// </summary>
        IObservable<Unit> Insert(string key, byte[] data, DateTimeOffset? absoluteExpiration = default(DateTimeOffset?));

        /// <summary>
        /// Gets the data stored under a key; fails with <see cref="KeyNotFoundException"/> when missing or expired.
        /// </summary>
        IObservable<byte[]> Get(string key);

        /// <summary>
        /// Gets all keys that have not expired.
        /// </summary>
        IObservable<IEnumerable<string>> GetAllKeys();

        /// <summary>
        /// Gets when a key was stored, or null when it is missing or expired.
        /// </summary>
        IObservable<DateTimeOffset?> GetCreatedAt(string key);

        /// <summary>
        /// Makes sure all pending writes are persisted.
        /// </summary>
        IObservable<Unit> Flush();

        /// <summary>
        /// Removes a key.
        /// </summary>
        IObservable<Unit> Invalidate(string key);

        /// <summary>
        /// Removes all keys.
        /// </summary>
        IObservable<Unit> InvalidateAll();

        /// <summary>
        /// Removes expired entries and compacts the storage.
        /// </summary>
        IObservable<Unit> Vacuum();

        /// <summary>
        /// Completes once the cache has been disposed.
        /// </summary>
        IObservable<Unit> Shutdown { get; }

        /// <summary>
        /// The scheduler the cache does its work on.
        /// </summary>
        IScheduler Scheduler { get; }

        /// <summary>
        /// When set, date values returned by the cache are converted to this kind.
        /// </summary>
        DateTimeKind? ForcedDateTimeKind { get; set; }
    }
}
