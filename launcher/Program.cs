using System;
using Android.Host;
using ShrimpleSearch;

namespace Launcher
{
    /// <summary>
    /// The host's part of starting the app: create the application, run its OnCreate, launch the
    /// main activity, and hand the device console to the user.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            Device.Start(new App());
            Device.LaunchMainActivity();
            Device.RunConsole(Console.In, Console.Out);
        }
    }
}
