// Stand-in for the indexer library (namespace Sweater.Core): the logging contract it reports through.
using System;

namespace Sweater.Core.Services.Contracts
{
    /// <summary>
    /// Logging for the component T; implemented by the host application.
    /// </summary>
    public interface ILogService<T>
    {
        void LogDebug(string message);

        void LogError(string message, Exception exception = null);
    }
}
