// Stand-in for Mono.Android's Android.App types: the application object and activities, whose
// lifecycle the host stand-in (Android.Host.Device) drives.
using System;
using System.Linq;
using Android.Content;
using Android.Host;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.Lang;

namespace Android
{
    public static class Resource
    {
        public static class Id
        {
            public const int Home = 16908332;
        }
    }
}

namespace Android.App
{
    public enum Result
    {
        Canceled = 0,
        FirstUser = 1,
        Ok = -1
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public string Icon { get; set; }
        public string RoundIcon { get; set; }
        public string Theme { get; set; }
        public Type ParentActivity { get; set; }
    }

    public class Application : Context
    {
        public Application()
        {
            Context = this;
            ResourceTable.Load(GetType().Assembly);
        }

        protected Application(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Context = this;
        }

        public static new Context Context { get; private set; }

        public virtual void OnCreate()
        {
        }

        public override void StartActivity(Intent intent) => Device.StartActivity(null, intent, -1);
    }

    public class Activity : Context
    {
        private readonly Lazy<Window> _window;

        public Activity()
        {
            _window = new Lazy<Window>(() => new Window(new FrameLayout(this)));
        }

        public Intent Intent { get; internal set; }

        public Window Window => _window.Value;

        public MenuInflater MenuInflater { get; } = new MenuInflater();

        public bool IsFinishing { get; private set; }

        internal IMenu OptionsMenu { get; set; }

        internal Activity Caller { get; set; }

        internal int RequestCode { get; set; } = -1;

        internal Result ResultCode { get; private set; } = Result.Canceled;

        internal Intent ResultData { get; private set; }

        internal bool IsDestroyed { get; set; }

        internal ViewGroup Content => (ViewGroup) Window.DecorView;

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnResume()
        {
        }

        /// <summary>
        /// Only the text of EditText views and the checked state of CompoundButton views are saved,
        /// and only for views with a positive id. Android's view hierarchy state also covers other
        /// views and other state, such as scroll positions.
        /// </summary>
        protected virtual void OnSaveInstanceState(Bundle outState)
        {
            foreach (var view in Device.Descendants(Content))
            {
                if (view is EditText editText && view.Id > 0)
                {
                    outState.PutString($"android:view:{view.Id}", editText.Text);
                }
                else if (view is CompoundButton button && view.Id > 0)
                {
                    outState.PutInt($"android:view:{view.Id}", button.Checked ? 1 : 0);
                }
            }
        }

        /// <summary>
        /// Gives views with an id their saved text or checked state back, as Android's view
        /// hierarchy state does.
        /// </summary>
        protected virtual void OnRestoreInstanceState(Bundle savedInstanceState)
        {
            foreach (var view in Device.Descendants(Content).Where(v => v.Id > 0))
            {
                if (!savedInstanceState.Values.TryGetValue($"android:view:{view.Id}", out var value))
                {
                    continue;
                }

                if (view is EditText editText)
                {
                    editText.Text = (string) value;
                }
                else if (view is CompoundButton button)
                {
                    button.Checked = (int) value == 1;
                }
            }
        }

        protected virtual void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
        }

        public virtual bool OnCreateOptionsMenu(IMenu menu) => true;

        /// <summary>
        /// This stub always returns false. Android's Activity handles the Home item by navigating
        /// up to the parent activity when the action bar shows the up button.
        /// </summary>
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

        public virtual void OnBackPressed() => Finish();

        public virtual void Finish()
        {
            if (IsFinishing)
            {
                return;
            }

            IsFinishing = true;
            Device.Post(() => Device.FinishActivity(this));
        }

        public void SetContentView(int layoutResId)
        {
            Content.RemoveAllViews();
            LayoutInflater.From(this).Inflate(layoutResId, Content, true);
        }

        public T FindViewById<T>(int id) where T : View => Content.FindViewById<T>(id);

        public void RunOnUiThread(Action action)
        {
            if (Device.IsUiThread)
            {
                action();
            }
            else
            {
                Device.Post(action);
            }
        }

        public override void StartActivity(Intent intent) => Device.StartActivity(this, intent, -1);

        public void StartActivityForResult(Intent intent, int requestCode) => Device.StartActivity(this, intent, requestCode);

        /// <summary>
        /// The body is empty, so no transition animation plays in this stub. On Android this call
        /// applies the given enter and exit animations.
        /// </summary>
        public void OverridePendingTransition(int enterAnim, int exitAnim)
        {
        }

        public void SetResult(Result resultCode) => SetResult(resultCode, null);

        public void SetResult(Result resultCode, Intent data)
        {
            ResultCode = resultCode;
            ResultData = data;
        }

        /// <summary>
        /// Builds a new instance from this one's saved state; only the UI thread may ask.
        /// </summary>
        public void Recreate()
        {
            if (!Device.IsUiThread)
            {
                throw new IllegalStateException("Must be called from main thread");
            }

            Device.Post(() => Device.RecreateActivity(this));
        }

        internal void PerformCreate(Bundle savedInstanceState) => OnCreate(savedInstanceState);

        internal void PerformResume() => OnResume();

        internal void PerformSaveInstanceState(Bundle outState) => OnSaveInstanceState(outState);

        internal void PerformRestoreInstanceState(Bundle savedInstanceState) => OnRestoreInstanceState(savedInstanceState);

        internal void PerformActivityResult(int requestCode, Result resultCode, Intent data) =>
            OnActivityResult(requestCode, resultCode, data);
    }
}
