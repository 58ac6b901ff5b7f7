/*
 * Routes exceptions and log messages to Crashlytics, registering the Crashlytics kit with Fabric
 * for the given context when constructed. .NET exceptions are converted to Java Throwables before
 * they are reported. The two Log overloads pass messages straight through.
 */
using System;
using Android.Content;
using Crashlytics;
using Fabric;
using Java.Lang;
using ShrimpleSearch.Services.Contracts;

namespace ShrimpleSearch.Services
{
    public class CrashlyticsService : ICrashlyticsService
    {
        public CrashlyticsService(Context appContext)
        {
            Fabric.Fabric.With(appContext, new Kit[]
            {
                new Crashlytics.Crashlytics()
            });
        }

        public void LogException(System.Exception exception)
        {
            // Crashlytics takes a Java Throwable, so the managed exception is wrapped first.
            LogException(Throwable.FromException(exception));
        }

        private static void LogException(Throwable throwable)
        {
            Crashlytics.Crashlytics.LogException(throwable);
        }

        public void Log(int priority, string tag, string message)
        {
            Crashlytics.Crashlytics.Log(priority, tag, message);
        }

        public void Log(string message)
        {
            Crashlytics.Crashlytics.Log(message);
        }
    }
}
