// Stand-in for the Akavache library (not served by the NuGet registry): the global cache locations.
using System;
using System.IO;
using Akavache.Sqlite3;

namespace Akavache
{
    /// <summary>
    /// Global blob caches, each persisted in a SQLite file under the application's data folder.
    /// </summary>
    public static class BlobCache
    {
        private static readonly object _gate = new object();
        private static string _applicationName = "Akavache";
        private static IBlobCache _localMachine;
        private static IBlobCache _userAccount;

        /// <summary>
        /// The application name, used as the folder holding the cache files. Setting it drops the
        /// current cache instances so the next access opens them anew.
        /// </summary>
        public static string ApplicationName
        {
            get
            {
                lock (_gate)
                {
                    return _applicationName;
                }
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    throw new ArgumentNullException(nameof(value));
                }

                lock (_gate)
                {
                    _applicationName = value;
                    _localMachine = null;
                    _userAccount = null;
                }
            }
        }

        /// <summary>
        /// The cache for machine-wide data (blobs.db).
        /// </summary>
        public static IBlobCache LocalMachine
        {
            get
            {
                lock (_gate)
                {
                    return _localMachine ??= Open("blobs.db");
                }
            }
        }

        /// <summary>
        /// The cache for per-user data (userblobs.db).
        /// </summary>
        public static IBlobCache UserAccount
        {
            get
            {
                lock (_gate)
                {
                    return _userAccount ??= Open("userblobs.db");
                }
            }
        }

        private static IBlobCache Open(string fileName)
        {
            var folder = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify),
                _applicationName);
            Directory.CreateDirectory(folder);
            return new SQLitePersistentBlobCache(Path.Combine(folder, fileName));
        }
    }
}
