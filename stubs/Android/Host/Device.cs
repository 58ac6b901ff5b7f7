// Stand-in for the Android device: one UI thread with a queue, the activity stack, the installed
// apps, and a text console that takes one command a line and prints the screen after each.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Stopwatch = System.Diagnostics.Stopwatch;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Gms.Ads;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Support.V4.Widget;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Plugin.InAppBilling;

namespace Android.Host
{
    /// <summary>
    /// Drives the app without a real device. Start clears the activity stack, the installed URL
    /// schemes, the notices, the clipboard and the billing state. It then starts one background UI
    /// thread that runs queued actions one at a time and turns any exception into a crash notice.
    /// Console commands go through Execute, which runs Perform on that thread, waits in WaitIdle
    /// for the queue and the thread pool to settle, and then renders the top activity's visible
    /// views as indented text. Activities are created, resumed, finished and recreated directly by
    /// these methods.
    /// </summary>
    public static class Device
    {
        public const int ScreenWidth = 1080;

        private static readonly List<Activity> Stack = new List<Activity>();
        private static readonly HashSet<string> InstalledSchemes = new HashSet<string>();
        private static readonly List<string> Notices = new List<string>();
        private static BlockingCollection<Action> _queue;
        private static Thread _uiThread;
        private static int _busy;
        private static int _baselineWorkers;

        /// <summary>
        /// The application, once Start has created it.
        /// </summary>
        public static Application Application { get; private set; }

        public static bool IsUiThread => Thread.CurrentThread == _uiThread;

        internal static Activity Top
        {
            get
            {
                lock (Stack)
                {
                    return Stack.LastOrDefault();
                }
            }
        }

        /// <summary>
        /// Boots the device with no activities and no apps installed, then runs the application's
        /// OnCreate on the UI thread.
        /// </summary>
        public static void Start(Application application)
        {
            Stop();
            // Takes the fewest busy pool workers over five samples taken 5 ms apart. WaitIdle then
            // treats workers that were already busy at boot as idle.
            _baselineWorkers = Enumerable.Range(0, 5).Min(i => BusyWorkers() + (i > 0 ? Sleep(5) : 0));
            lock (Stack)
            {
                Stack.Clear();
            }

            InstalledSchemes.Clear();
            Notices.Clear();
            Context.ResetServices();
            ((InAppBillingImplementation) CrossInAppBilling.Current).Reset();
            var queue = new BlockingCollection<Action>();
            _queue = queue;
            _uiThread = new Thread(() => RunLoop(queue)) { Name = "main", IsBackground = true };
            _uiThread.Start();
            Application = application;
            Invoke(application.OnCreate);
        }

        /// <summary>
        /// Stops the UI thread; what is still queued is dropped.
        /// </summary>
        public static void Stop()
        {
            _queue?.CompleteAdding();
            _queue = null;
        }

        private static void RunLoop(BlockingCollection<Action> queue)
        {
            foreach (var action in queue.GetConsumingEnumerable())
            {
                Interlocked.Increment(ref _busy);
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Util.Log.Write("E", "AndroidRuntime", $"FATAL EXCEPTION: main{Environment.NewLine}{e}");
                    Notice($"crash: {e.GetType().Name}: {e.Message}");
                }
                finally
                {
                    Interlocked.Decrement(ref _busy);
                }
            }
        }

        internal static void Post(Action action)
        {
            try
            {
                _queue?.Add(action);
            }
            catch (InvalidOperationException)
            {
                // The device was stopped; late work is dropped as on a dead process.
            }
        }

        /// <summary>
        /// Runs the action inline on the UI thread; from any other thread it queues the action and
        /// blocks until it has run. A failure is rethrown wrapped in TargetInvocationException,
        /// which Execute turns into a crash line.
        /// </summary>
        private static void Invoke(Action action)
        {
            if (IsUiThread)
            {
                action();
                return;
            }

            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                Post(() =>
                {
                    try
                    {
                        action();
                    }
                    catch (Exception e)
                    {
                        error = e;
                    }
                    finally
                    {
                        done.Set();
                    }
                });
                done.Wait();
            }

            if (error != null)
            {
                throw new TargetInvocationException(error);
            }
        }

        /// <summary>
        /// Waits until the UI queue is empty and the thread pool has been quiet for a while.
        /// </summary>
        public static void WaitIdle()
        {
            var clock = Stopwatch.StartNew();
            var quietSince = 0L;
            while (clock.ElapsedMilliseconds < 30000)
            {
                // After 5 s the pool-worker test is dropped, so long-lived pool work cannot hold
                // the wait past that point. The method returns after 100 ms of continuous
                // idleness, or gives up after 30 s.
                var idle = (_queue?.Count ?? 0) == 0 && _busy == 0 && ThreadPool.PendingWorkItemCount == 0
                           && (BusyWorkers() <= _baselineWorkers || clock.ElapsedMilliseconds > 5000);
                if (!idle)
                {
                    quietSince = clock.ElapsedMilliseconds;
                }
                else if (clock.ElapsedMilliseconds - quietSince >= 100)
                {
                    return;
                }

                Thread.Sleep(5);
            }
        }

        private static int Sleep(int milliseconds)
        {
            Thread.Sleep(milliseconds);
            return 0;
        }

        /// <summary>
        /// Pool threads at work other than the calling one.
        /// </summary>
        private static int BusyWorkers()
        {
            ThreadPool.GetMaxThreads(out var maxWorkers, out _);
            ThreadPool.GetAvailableThreads(out var freeWorkers, out _);
            return maxWorkers - freeWorkers - (Thread.CurrentThread.IsThreadPoolThread ? 1 : 0);
        }

        private static void Notice(string text)
        {
            lock (Notices)
            {
                Notices.Add(text);
            }
        }

        /// <summary>
        /// Launches the activity the app marks as MainLauncher.
        /// </summary>
        public static void LaunchMainActivity()
        {
            var type = Application.GetType().Assembly.GetTypes()
                .First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            Invoke(() => Launch(type, new Intent(Application, type), null, -1, null));
            WaitIdle();
        }

        /// <summary>
        /// Explicit intents launch later through the queue. An implicit one succeeds only for a
        /// VIEW action whose scheme was added by the install command, and then it just records an
        /// "opened" notice.
        /// </summary>
        internal static void StartActivity(Activity caller, Intent intent, int requestCode)
        {
            if (intent.Component != null)
            {
                Post(() => Launch(intent.Component, intent, caller, requestCode, null));
                return;
            }

            var scheme = intent.Data?.Scheme;
            if (intent.Action != Intent.ActionView || scheme == null || !InstalledSchemes.Contains(scheme))
            {
                throw new ActivityNotFoundException($"No Activity found to handle {intent}");
            }

            Notice($"opened: {intent.Data}");
        }

        private static Activity Launch(Type type, Intent intent, Activity caller, int requestCode, Bundle savedState)
        {
            var activity = (Activity) Activator.CreateInstance(type);
            activity.Intent = intent;
            activity.Caller = caller;
            activity.RequestCode = requestCode;
            var theme = type.GetCustomAttribute<ActivityAttribute>()?.Theme;
            activity.SetTheme(ResourceTable.GetReferenceId(theme));
            lock (Stack)
            {
                Stack.Add(activity);
            }

            activity.PerformCreate(savedState);
            if (savedState != null)
            {
                activity.PerformRestoreInstanceState(savedState);
            }

            activity.PerformResume();
            var menu = new Menu();
            // The options menu is built once, right after resume, whereas Android creates it
            // lazily for the app bar.
            activity.OptionsMenu = activity.OnCreateOptionsMenu(menu) ? menu : null;
            return activity;
        }

        internal static void FinishActivity(Activity activity)
        {
            bool wasTop;
            lock (Stack)
            {
                wasTop = Stack.LastOrDefault() == activity;
                Stack.Remove(activity);
            }

            activity.IsDestroyed = true;
            var caller = activity.Caller;
            // The result goes to the caller only if the caller is still alive and asked with a
            // request code of 0 or more. The next activity is resumed only when the finished one
            // was on top.
            if (caller != null && !caller.IsDestroyed && activity.RequestCode >= 0)
            {
                caller.PerformActivityResult(activity.RequestCode, activity.ResultCode, activity.ResultData);
            }

            if (wasTop)
            {
                Top?.PerformResume();
            }
        }

        /// <summary>
        /// A configuration change: the saved state goes to a new instance of the same activity.
        /// </summary>
        internal static void RecreateActivity(Activity activity)
        {
            if (activity.IsDestroyed)
            {
                return;
            }

            var state = new Bundle();
            activity.PerformSaveInstanceState(state);
            lock (Stack)
            {
                Stack.Remove(activity);
            }

            // The old instance is only flagged as destroyed. No pause, stop or destroy callback
            // runs here, whereas Android calls onPause, onStop and onDestroy before creating the
            // new instance.
            activity.IsDestroyed = true;
            Launch(activity.GetType(), activity.Intent, activity.Caller, activity.RequestCode, state);
        }

        internal static IEnumerable<View> Descendants(View view)
        {
            yield return view;
            foreach (var child in (view as ViewGroup)?.Children ?? new View[0])
            {
                foreach (var descendant in Descendants(child))
                {
                    yield return descendant;
                }
            }
        }

        internal static IEnumerable<View> FocusableViews(View view)
        {
            while (view.Parent != null)
            {
                view = view.Parent;
            }

            return Descendants(view).Where(v => v.IsFocused);
        }

        private static IEnumerable<View> VisibleDescendants(View view)
        {
            if (view.Visibility != ViewStates.Visible)
            {
                yield break;
            }

            yield return view;
            foreach (var child in (view as ViewGroup)?.Children ?? new View[0])
            {
                foreach (var descendant in VisibleDescendants(child))
                {
                    yield return descendant;
                }
            }
        }

        private static string IdName(View view) => view.Id > 0 ? ResourceTable.GetName(view.Id)?.Substring(3) : null;

        /// <summary>
        /// Runs typed commands from input until quit, the end of input, or the last activity's end.
        /// </summary>
        public static void RunConsole(TextReader input, TextWriter output)
        {
            output.WriteLine(Execute("screen"));
            string line;
            while (Top != null && (line = input.ReadLine()) != null && line.Trim() != "quit")
            {
                if (line.Trim().Length == 0)
                {
                    continue;
                }

                output.WriteLine($"> {line.Trim()}");
                output.WriteLine(Execute(line));
            }
        }

        /// <summary>
        /// Runs one console command, waits until the UI is idle, and returns the screen as text.
        /// </summary>
        public static string Execute(string command)
        {
            var words = command.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            var verb = words.FirstOrDefault() ?? "screen";
            string error = null;
            try
            {
                Invoke(() => error = Perform(verb, words));
            }
            catch (TargetInvocationException e)
            {
                Util.Log.Write("E", "AndroidRuntime", $"FATAL EXCEPTION: main{Environment.NewLine}{e.InnerException}");
                error = $"crash: {e.InnerException.GetType().Name}: {e.InnerException.Message}";
            }

            if (verb == "wait")
            {
                Thread.Sleep(1000);
            }

            WaitIdle();
            string screen = null;
            Invoke(() => screen = Render(verb == "menu" && words.Length == 1));
            return error == null ? screen : $"{error}{Environment.NewLine}{screen}";
        }

        private static string Perform(string verb, string[] words)
        {
            var top = Top;
            if (top == null)
            {
                return "error: no activity is showing";
            }

            var argument = words.Length > 1 ? words[1] : null;
            var rest = words.Length > 2 ? words[2] : null;
            var index = 1;
            if (verb == "tap" || verb == "toggle")
            {
                int.TryParse(rest, out index);
            }

            View view = null;
            if (new[] { "type", "key", "tap", "touch", "refresh", "toggle" }.Contains(verb))
            {
                var matches = VisibleDescendants(top.Content).Where(v => IdName(v) == argument).ToList();
                // For a RecyclerView, the first match is taken and tap later picks the row by
                // index. Otherwise the index-th match is taken, and 0 or an unparsable number
                // counts as 1: "tap save x" hits the first save view.
                view = matches.FirstOrDefault() is RecyclerView ? matches[0] : matches.Skip(Math.Max(index, 1) - 1).FirstOrDefault();
                if (view == null)
                {
                    return $"error: no view {argument} on the screen";
                }
            }

            switch (verb)
            {
                case "screen":
                case "menu" when argument == null:
                case "wait":
                    return null;
                case "type":
                    view.RequestFocus();
                    ((TextView) view).Text = rest ?? string.Empty;
                    return null;
                case "key":
                    // "enter" sends ImeNull with an Enter key-down event, "done" sends Done, and
                    // any other word sends Search with no event.
                    return ((TextView) view).OnEditorAction(
                        rest == "enter" ? ImeAction.ImeNull : rest == "done" ? ImeAction.Done : ImeAction.Search,
                        rest == "enter" ? new KeyEvent(KeyEventActions.Down, Keycode.Enter) : null)
                        ? null : "error: the key was not handled";
                case "tap":
                    if (view is RecyclerView list)
                    {
                        view = list.GetChildAt(Math.Max(index, 1) - 1) ?? throw new ArgumentException($"no row {index}");
                    }

                    Touch(view, view.Width / 2f);
                    return null;
                case "touch":
                    Touch(view, float.Parse(rest ?? "0", System.Globalization.CultureInfo.InvariantCulture));
                    return null;
                case "toggle":
                    var button = Descendants(view).OfType<CompoundButton>().First();
                    Touch(button, button.Width / 2f);
                    return null;
                case "refresh":
                    ((SwipeRefreshLayout) view).PerformRefresh();
                    return null;
                case "pick":
                    var field = VisibleDescendants(top.Content).OfType<AutoCompleteTextView>().FirstOrDefault(f => f.IsPopupShowing);
                    if (field == null || !int.TryParse(argument, out var row) || row < 1 || row > field.Adapter.Count)
                    {
                        return "error: no such dropdown row";
                    }

                    field.PerformCompletion(row - 1);
                    return null;
                case "menu":
                    var item = top.OptionsMenu?.FindItem(ResourceTable.GetId("id", argument));
                    if (item == null)
                    {
                        return $"error: no menu item {argument}";
                    }

                    top.OnOptionsItemSelected(item);
                    return null;
                case "back":
                    top.OnBackPressed();
                    return null;
                case "up":
                    if ((top as AppCompatActivity)?.SupportActionBar?.HomeAsUp != true)
                    {
                        return "error: no up button";
                    }

                    top.OnOptionsItemSelected(new MenuItem(new Menu(), Resource.Id.Home, "Up", 0, false, false));
                    return null;
                case "rotate":
                    RecreateActivity(top);
                    return null;
                case "install":
                    InstalledSchemes.Add(argument);
                    return null;
                default:
                    return $"error: unknown command {verb}";
            }
        }

        private static void Touch(View view, float x)
        {
            view.DispatchTouchEvent(new MotionEvent(MotionEventActions.Down, x));
            view.DispatchTouchEvent(new MotionEvent(MotionEventActions.Up, x));
        }

        private static string Render(bool menuOpen = false)
        {
            var lines = new List<string>();
            var top = Top;
            if (top == null)
            {
                lines.Add("(no activity)");
            }
            else
            {
                lines.Add($"== {top.GetType().Name} ({ResourceTable.GetEntryName(top.ThemeResourceId)}) ==");
                var menu = top.OptionsMenu as Menu;
                if (menu != null && menu.Items.Count > 0 && !menuOpen)
                {
                    var mark = menu.Items.FirstOrDefault(i => i.IsChecked);
                    lines.Add($"menu: {menu.Items.Count} items{(mark == null ? string.Empty : $", checked {IdName(mark.ItemId)}")}");
                }
                else if (menu != null && menu.Items.Count > 0)
                {
                    lines.Add("menu:");
                    lines.AddRange(menu.Items.Select(i =>
                        $"  {(i.Checkable ? (i.IsChecked ? "[x] " : "[ ] ") : string.Empty)}{IdName(i.ItemId)}: {i.Title}"));
                }

                RenderView(top, top.Content, 0, lines);
                foreach (var coordinator in Descendants(top.Content).OfType<CoordinatorLayout>())
                {
                    if (coordinator.ShownSnackbar != null)
                    {
                        lines.Add($"snackbar: {coordinator.ShownSnackbar.Text}");
                        coordinator.ShownSnackbar = null;
                    }
                }
            }

            var clip = ((ClipboardManager) Application.GetSystemService(Context.ClipboardService)).PrimaryClip;
            if (clip != null)
            {
                lines.Add($"clipboard: {clip}");
            }

            lock (Notices)
            {
                lines.AddRange(Notices);
                Notices.Clear();
            }

            return string.Join(Environment.NewLine, lines);
        }

        private static string IdName(int id) => ResourceTable.GetName(id)?.Substring(3) ?? id.ToString();

        private static void RenderView(Activity activity, View view, int depth, List<string> lines)
        {
            if (view.Visibility != ViewStates.Visible)
            {
                return;
            }

            var pad = new string(' ', depth * 2);
            var name = IdName(view);
            switch (view)
            {
                case RecyclerView list:
                    lines.Add($"{pad}{name ?? "list"}:{(list.ChildCount == 0 ? " (empty)" : string.Empty)}");
                    var rows = list.Children;
                    for (var i = 0; i < rows.Count; i++)
                    {
                        lines.Add($"{pad}  {i + 1}. {Flatten(rows[i])}");
                    }

                    return;
                case AutoCompleteTextView field:
                    lines.Add(pad + Describe(field));
                    if (field.IsPopupShowing)
                    {
                        lines.Add($"{pad}  dropdown:{(field.Adapter.Count == 0 ? " (empty)" : string.Empty)}");
                        for (var i = 0; i < field.Adapter.Count; i++)
                        {
                            lines.Add($"{pad}    {i + 1}. {Flatten(field.Adapter.GetView(i, null, field.Popup))}");
                        }
                    }

                    return;
                case Support.V7.Widget.Toolbar toolbar:
                    var up = (activity as AppCompatActivity)?.SupportActionBar?.HomeAsUp == true ? " [up]" : string.Empty;
                    lines.Add($"{pad}{name ?? "toolbar"}{up}");
                    break;
                case AdView _:
                // A named group that holds no named group, list or dropdown field prints as one
                // line of its leaf texts. An AdView prints this way too.
                case ViewGroup _ when name != null && !Descendants(view).Skip(1).Any(d => d is ViewGroup && IdName(d) != null || d is RecyclerView || d is AutoCompleteTextView):
                    var flat = Flatten(view);
                    lines.Add($"{pad}{(name == null ? flat : $"{name}: {(flat.Length == 0 ? "(empty)" : flat)}")}");
                    return;
                case SwipeRefreshLayout refresh:
                    lines.Add($"{pad}{name}:{(refresh.Refreshing ? " (refreshing)" : string.Empty)}");
                    break;
                case ViewGroup _ when name != null:
                    lines.Add($"{pad}{name}:");
                    break;
                case ViewGroup _:
                    // An unnamed group adds no line, so its children print at the group's own
                    // depth.
                    depth--;
                    break;
                default:
                    var text = Describe(view);
                    if (text != null)
                    {
                        lines.Add(pad + text);
                    }

                    return;
            }

            foreach (var child in ((ViewGroup) view).Children)
            {
                RenderView(activity, child, depth + 1, lines);
            }
        }

        /// <summary>
        /// The texts of a view's leaves; a FrameLayout shows only its top child, which covers the rest.
        /// </summary>
        private static string Flatten(View view) =>
            view is FrameLayout frame && frame.ChildCount > 0
                ? Flatten(frame.GetChildAt(frame.ChildCount - 1))
                : string.Join(" | ", VisibleDescendants(view).Where(v => !(v is ViewGroup) || v is AdView).Select(Describe).Where(d => d != null));

        private static string Describe(View view)
        {
            var name = IdName(view);
            string value;
            switch (view)
            {
                case AdView ad:
                    return ad.IsLoaded ? $"banner: ad {ad.AdUnitId}" : null;
                case CompoundButton toggle:
                    value = toggle.Checked ? "on" : "off";
                    break;
                case EditText field:
                    var icon = field.GetCompoundDrawables()[2];
                    value = $"\"{Clean(field.Text)}\"{(icon == null ? string.Empty : $" [{icon}]")}";
                    break;
                case TextView label:
                    value = Clean(label.Text);
                    break;
                case ImageView image:
                    var art = new[] { image.Background?.ToString(), image.Image?.ToString() }.Where(a => a != null).ToList();
                    value = art.Count > 0 ? $"[{string.Join(" + ", art)}]" : name != null ? "(button)" : null;
                    break;
                default:
                    value = null;
                    break;
            }

            if (value == null || (name == null && value.Length == 0))
            {
                return null;
            }

            var state = view.Enabled ? string.Empty : " [disabled]";
            return name == null ? value + state : $"{name}: {value}{state}";
        }

        private static string Clean(string text) => (text ?? string.Empty).Replace("\u200B", string.Empty).Replace('\u00A0', ' ');
    }
}
