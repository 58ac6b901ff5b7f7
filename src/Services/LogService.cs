/*
 * Logs to Android logcat under the name of the type argument. For errors that carry an exception,
 * it also reports the exception to Crashlytics. A failure inside that report is caught and written
 * to logcat, so LogError does not throw from the Crashlytics step.
 */
using System;
using Android.Util;
using Java.Lang;
using ShrimpleSearch.Services.Contracts;
using Sweater.Core.Services.Contracts;

namespace ShrimpleSearch.Services
{
    public class LogService<T> : ILogService<T>
    {
        private readonly ICrashlyticsService _crashlyticsService;
        /// <summary>
        /// Example: LogService&lt;SearchActivityViewModel&gt; tags its entries
        /// "SearchActivityViewModel".
        /// </summary>
        private readonly string _name = typeof(T).Name;

        public LogService(ICrashlyticsService crashlyticsService)
        {
            _crashlyticsService = crashlyticsService;
        }

        public void LogDebug(string message)
        {
            Log.Debug(_name, message);
        }

        public void LogError(string message, System.Exception exception = null)
        {
            if (exception != null)
            {
                try
                {
                    _crashlyticsService.LogException(exception);
                }
                catch (System.Exception e)
                {
                    // Tags with this class's own type name, which for the generic type is
                    // LogService`1, rather than _name.
                    Log.Error(GetType().Name, Throwable.FromException(e), message);
                }
            }

            // Runs whether or not the Crashlytics report succeeded, so the error always reaches
            // logcat.
            if (exception != null)
                Log.Error(_name, Throwable.FromException(exception), message);
            else
                Log.Error(_name, message);
        }
    }
}
