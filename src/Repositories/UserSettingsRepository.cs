/*
 * Reads and writes user settings in a key-value cache under one key, falling back to a supplied
 * default object. Reads swallow any failure, so callers get either the stored settings or the
 * default, never an exception from the cache. The enabled-indexer lookup builds on
 * GetUserSettings.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Akavache;
using ShrimpleSearch.Caches.Contracts;
using ShrimpleSearch.Models;
using ShrimpleSearch.Repositories.Contracts;
using Sweater.Core.Constants;

namespace ShrimpleSearch.Repositories
{
    public class UserSettingsRepository : IUserSettingsRepository
    {
        private readonly IUserAccountCache _userAccountCache;
        private readonly UserSettings _defaultUserSettings;
        private readonly string _userSettingsKey;

        public UserSettingsRepository(IUserAccountCache userAccountCache, UserSettings defaultUserSettings, string userSettingsKey)
        {
            _userAccountCache = userAccountCache;
            _defaultUserSettings = defaultUserSettings;
            _userSettingsKey = userSettingsKey;
        }

        public async Task<UserSettings> GetUserSettings()
        {
            UserSettings result;
            try
            {
                // A missing key raises an exception here as well, and it is handled like any other
                // failure.
                result = await _userAccountCache.GetObject<UserSettings>(_userSettingsKey);
            }
            catch (Exception)
            {
                result = null;
            }

            // The default is the same shared instance on every call, so changing what is returned
            // changes the default for later calls.
            return result ?? _defaultUserSettings;
        }

        public async Task UpdateUserSettings(UserSettings userSettings)
        {
            // Replaces whatever is stored under the key; awaiting makes the caller wait until the
            // write completes.
            await _userAccountCache.InsertObject(_userSettingsKey, userSettings);
        }

        public Task<UserSettings> GetDefaultUserSettings()
        {
            return Task.FromResult(_defaultUserSettings);
        }

        public async Task<List<Indexer>> GetEnabledIndexers()
        {
            var currentUserSettings = await GetUserSettings();
            // Falls back to the default list when the stored settings carry a null list, for
            // example one deserialized from an explicit JSON null.
            return currentUserSettings?.EnabledIndexers ?? _defaultUserSettings.EnabledIndexers;
        }
    }
}
