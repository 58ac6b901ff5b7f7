using System;
using System.IO;
using System.Text.RegularExpressions;
using Android.Host;
using ShrimpleSearch;

namespace ShrimpleSearch.Tests
{
    /// <summary>
    /// One run of the app as the launcher starts it: App.OnCreate with the real container, the main
    /// activity on the device stand-in, input through the device console, data in its own folder.
    /// </summary>
    public sealed class AppSession : IDisposable
    {
        private readonly TextWriter _stderr = Console.Error;
        private readonly StringWriter _log = new StringWriter();

        public AppSession(string dataFolder = null)
        {
            DataFolder = dataFolder ?? Path.Combine(Path.GetTempPath(), "shrimple-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataFolder);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", DataFolder);
            Console.SetError(TextWriter.Synchronized(_log));
            Device.Start(new App());
            Device.LaunchMainActivity();
        }

        public string DataFolder { get; }

        public string Screen => Device.Execute("screen");

        /// <summary>
        /// Runs console commands in order and returns the screen after the last one.
        /// </summary>
        public string Run(params string[] commands)
        {
            var screen = string.Empty;
            foreach (var command in commands)
            {
                screen = Device.Execute(command);
            }

            return screen;
        }

        public string Search(string query) =>
            Run($"type autoCompleteTextViewSearch {query}", "key autoCompleteTextViewSearch search");

        /// <summary>
        /// The log lines written since the last call.
        /// </summary>
        public string TakeLog()
        {
            var text = _log.ToString();
            _log.GetStringBuilder().Clear();
            return text;
        }

        /// <summary>
        /// How many times the log says an indexer was asked, since the last log was taken.
        /// </summary>
        public int IndexerRequests(string indexer = "") => Regex.Matches(TakeLog(), "Querying indexer " + indexer).Count;

        public void Dispose()
        {
            Device.WaitIdle();
            Device.Stop();
            Console.SetError(_stderr);
        }
    }
}
