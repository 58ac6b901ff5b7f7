// Stand-in for the Akavache library (not served by the NuGet registry): storing objects as JSON.
using System;
using System.Reactive;
using System.Reactive.Linq;
using System.Text;
using Newtonsoft.Json;

namespace Akavache
{
    /// <summary>
    /// Extension methods storing objects in a blob cache as UTF-8 JSON.
    /// </summary>
    public static class JsonSerializationMixin
    {
        private static readonly JsonSerializerSettings _settings = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.None,
        };

        /// <summary>
        /// Serializes a value to JSON and stores it under a key.
        /// </summary>
        public static IObservable<Unit> InsertObject<T>(this IBlobCache blobCache, string key, T value, DateTimeOffset? absoluteExpiration = null)
        {
            if (blobCache == null)
            {
                throw new ArgumentNullException(nameof(blobCache));
            }

            byte[] data = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(value, _settings));
            return blobCache.Insert(key, data, absoluteExpiration);
        }

        /// <summary>
        /// Reads the JSON stored under a key back into an object; fails with KeyNotFoundException when missing or expired.
        /// </summary>
        public static IObservable<T> GetObject<T>(this IBlobCache blobCache, string key)
        {
            if (blobCache == null)
            {
                throw new ArgumentNullException(nameof(blobCache));
            }

            return blobCache.Get(key).Select(data => JsonConvert.DeserializeObject<T>(Encoding.UTF8.GetString(data), _settings));
        }
    }
}
