/*
 * Crash-report logging: records an exception, or a message either alone or with an integer
 * priority and a tag.
 */
using System;
using Android.Util;

namespace ShrimpleSearch.Services.Contracts
{
    public interface ICrashlyticsService
    {
        void LogException(Exception exception);
        void Log(int priority, string tag, string message);
        void Log(string message);
    }
}
