/*
 * Asynchronous access to user settings: read and update them, get the defaults, and get the list
 * of enabled indexers.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ShrimpleSearch.Models;
using Sweater.Core.Constants;

namespace ShrimpleSearch.Repositories.Contracts
{
    public interface IUserSettingsRepository
    {
        Task<UserSettings> GetUserSettings();
        Task UpdateUserSettings(UserSettings userSettings);
        Task<UserSettings> GetDefaultUserSettings();
        Task<List<Indexer>> GetEnabledIndexers();
    }
}
