// Stand-in for the Akavache library (not served by the NuGet registry): a blob cache persisted in one SQLite file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Microsoft.Data.Sqlite;

namespace Akavache.Sqlite3
{
    /// <summary>
    /// A blob cache stored in a SQLite database file; every operation uses its own connection.
    /// </summary>
    public class SQLitePersistentBlobCache : IBlobCache
    {
        private readonly string _connectionString;
        private readonly AsyncSubject<Unit> _shutdown = new AsyncSubject<Unit>();
        private volatile bool _disposed;

        /// <summary>
        /// Opens (creating if needed) the cache stored in <paramref name="databaseFile"/>.
        /// </summary>
        public SQLitePersistentBlobCache(string databaseFile, IScheduler scheduler = null)
        {
            if (string.IsNullOrEmpty(databaseFile))
            {
                throw new ArgumentNullException(nameof(databaseFile));
            }

            Scheduler = scheduler ?? TaskPoolScheduler.Default;
            _connectionString = new SqliteConnectionStringBuilder
            {
                DataSource = databaseFile,
                Mode = SqliteOpenMode.ReadWriteCreate,
                Pooling = false,
            }.ToString();

            string folder = Path.GetDirectoryName(Path.GetFullPath(databaseFile));
            if (!string.IsNullOrEmpty(folder))
            {
                Directory.CreateDirectory(folder);
            }

            using (var connection = OpenConnection())
            {
                // This table has no TypeName column, unlike the CacheElement table that Akavache's
                // SQLite cache creates.
                Execute(connection, "CREATE TABLE IF NOT EXISTS CacheElement (Key TEXT PRIMARY KEY, Value BLOB, CreatedAt INTEGER NOT NULL, Expiration INTEGER NULL)");
            }
        }

        /// <summary>
        /// The scheduler the cache does its work on.
        /// </summary>
        public IScheduler Scheduler { get; }

        /// <summary>
        /// When set, dates returned by <see cref="GetCreatedAt"/> are converted to this kind.
        /// </summary>
        public DateTimeKind? ForcedDateTimeKind { get; set; }

        /// <summary>
        /// Completes once the cache has been disposed.
        /// </summary>
        public IObservable<Unit> Shutdown => _shutdown;

        /// <summary>
        /// Inserts or replaces the data stored under a key.
        /// </summary>
        public IObservable<Unit> Insert(string key, byte[] data, DateTimeOffset? absoluteExpiration = default(DateTimeOffset?))
        {
            return Run(connection =>
            {
                Execute(
                    connection,
                    "INSERT OR REPLACE INTO CacheElement (Key, Value, CreatedAt, Expiration) VALUES ($key, $value, $createdAt, $expiration)",
                    ("$key", key ?? throw new ArgumentNullException(nameof(key))),
                    ("$value", data ?? throw new ArgumentNullException(nameof(data))),
                    ("$createdAt", DateTimeOffset.UtcNow.UtcTicks),
                    ("$expiration", absoluteExpiration.HasValue ? absoluteExpiration.Value.UtcTicks : DBNull.Value));
                return Unit.Default;
            });
        }

        /// <summary>
        /// Gets the data stored under a key; fails with <see cref="KeyNotFoundException"/> when missing or expired.
        /// </summary>
        public IObservable<byte[]> Get(string key)
        {
            return Run(connection =>
            {
                using (var command = CreateCommand(connection, "SELECT Value, Expiration FROM CacheElement WHERE Key = $key", ("$key", key)))
                using (var reader = command.ExecuteReader())
                {
                    if (reader.Read())
                    {
                        if (!IsExpired(reader, 1))
                        {
                            return (byte[])reader.GetValue(0);
                        }
                    }
                }

                Execute(connection, "DELETE FROM CacheElement WHERE Key = $key AND Expiration IS NOT NULL AND Expiration <= $now", ("$key", key), ("$now", DateTimeOffset.UtcNow.UtcTicks));
                throw new KeyNotFoundException("The given key '" + key + "' was not present in the cache.");
            });
        }

        /// <summary>
        /// Gets all keys that have not expired.
        /// </summary>
        public IObservable<IEnumerable<string>> GetAllKeys()
        {
            return Run<IEnumerable<string>>(connection =>
            {
                var keys = new List<string>();
                using (var command = CreateCommand(connection, "SELECT Key FROM CacheElement WHERE Expiration IS NULL OR Expiration > $now", ("$now", DateTimeOffset.UtcNow.UtcTicks)))
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        keys.Add(reader.GetString(0));
                    }
                }

                return keys;
            });
        }

        /// <summary>
        /// Gets when a key was stored, or null when it is missing or expired.
        /// </summary>
        public IObservable<DateTimeOffset?> GetCreatedAt(string key)
        {
            return Run(connection =>
            {
                using (var command = CreateCommand(connection, "SELECT CreatedAt, Expiration FROM CacheElement WHERE Key = $key", ("$key", key)))
                using (var reader = command.ExecuteReader())
                {
                    if (!reader.Read() || IsExpired(reader, 1))
                    {
                        return (DateTimeOffset?)null;
                    }

                    var createdAt = new DateTimeOffset(reader.GetInt64(0), TimeSpan.Zero);
                    switch (ForcedDateTimeKind)
                    {
                        case DateTimeKind.Local:
                            return createdAt.ToLocalTime();
                        case DateTimeKind.Utc:
                            return createdAt.ToUniversalTime();
                        default:
                            return createdAt;
                    }
                }
            });
        }

        /// <summary>
        /// Completes at once: every write is already on disk.
        /// </summary>
        public IObservable<Unit> Flush()
        {
            return Run(connection => Unit.Default);
        }

        /// <summary>
        /// Removes a key.
        /// </summary>
        public IObservable<Unit> Invalidate(string key)
        {
            return Run(connection =>
            {
                Execute(connection, "DELETE FROM CacheElement WHERE Key = $key", ("$key", key));
                return Unit.Default;
            });
        }

        /// <summary>
        /// Removes all keys.
        /// </summary>
        public IObservable<Unit> InvalidateAll()
        {
            return Run(connection =>
            {
                Execute(connection, "DELETE FROM CacheElement");
                return Unit.Default;
            });
        }

        /// <summary>
        /// Removes expired entries and compacts the database file.
        /// </summary>
        public IObservable<Unit> Vacuum()
        {
            return Run(connection =>
            {
                Execute(connection, "DELETE FROM CacheElement WHERE Expiration IS NOT NULL AND Expiration <= $now", ("$now", DateTimeOffset.UtcNow.UtcTicks));
                Execute(connection, "VACUUM");
                return Unit.Default;
            });
        }

        /// <summary>
        /// Marks the cache as disposed and completes <see cref="Shutdown"/>.
        /// </summary>
        public void Dispose()
        {
            if (_disposed)
            {
                return;
            }

            // Disposing here only sets the flag and completes Shutdown, because no connection
            // stays open between calls. Work already past the disposed check in Run still runs to
            // the end. Akavache's Dispose, by contrast, closes its database connection.
            _disposed = true;
            _shutdown.OnNext(Unit.Default);
            _shutdown.OnCompleted();
        }

        private IObservable<T> Run<T>(Func<SqliteConnection, T> work)
        {
            if (_disposed)
            {
                return Observable.Throw<T>(new ObjectDisposedException(nameof(SQLitePersistentBlobCache)));
            }

            return Observable.Start(
                () =>
                {
                    if (_disposed)
                    {
                        throw new ObjectDisposedException(nameof(SQLitePersistentBlobCache));
                    }

                    // Each operation opens and closes its own unpooled connection on Scheduler, so
                    // calls can run at the same time. Akavache's cache instead keeps one open
                    // connection for its lifetime and queues every operation through it.
                    using (var connection = OpenConnection())
                    {
                        return work(connection);
                    }
                },
                Scheduler);
        }

        private SqliteConnection OpenConnection()
        {
            var connection = new SqliteConnection(_connectionString);
            connection.Open();
            return connection;
        }

        private static bool IsExpired(SqliteDataReader reader, int expirationOrdinal)
        {
            return !reader.IsDBNull(expirationOrdinal) && reader.GetInt64(expirationOrdinal) <= DateTimeOffset.UtcNow.UtcTicks;
        }

        private static SqliteCommand CreateCommand(SqliteConnection connection, string sql, params (string Name, object Value)[] parameters)
        {
            var command = connection.CreateCommand();
            command.CommandText = sql;
            foreach (var (name, value) in parameters)
            {
                command.Parameters.AddWithValue(name, value ?? DBNull.Value);
            }

            return command;
        }

        private static void Execute(SqliteConnection connection, string sql, params (string Name, object Value)[] parameters)
        {
            using (var command = CreateCommand(connection, sql, parameters))
            {
                command.ExecuteNonQuery();
            }
        }
    }
}
