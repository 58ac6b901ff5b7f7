// Stand-in for Mono.Android's Android.Views and Android.Views.InputMethods types that the app calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Host;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Java.Lang;

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8
    }

    public enum TextAlignment
    {
        Inherit = 0,
        Gravity = 1,
        TextStart = 2,
        TextEnd = 3,
        Center = 4,
        ViewStart = 5,
        ViewEnd = 6
    }

    [Flags]
    public enum GravityFlags
    {
        Top = 48,
        Bottom = 80
    }

    public enum MotionEventActions
    {
        Down = 0,
        Up = 1,
        Move = 2,
        Cancel = 3
    }

    public enum Keycode
    {
        Enter = 66
    }

    public enum KeyEventActions
    {
        Down = 0,
        Up = 1
    }

    public class KeyEvent : Java.Lang.Object
    {
        public KeyEvent(KeyEventActions action, Keycode code)
        {
            Action = action;
            KeyCode = code;
        }

        public KeyEventActions Action { get; }

        public Keycode KeyCode { get; }
    }

    public class MotionEvent : Java.Lang.Object
    {
        private readonly float _x;

        internal MotionEvent(MotionEventActions action, float x)
        {
            Action = action;
            _x = x;
        }

        public MotionEventActions Action { get; }

        public float GetX() => _x;
    }

    public class View : Java.Lang.Object
    {
        private static int _nextGeneratedId;
        private ViewStates _visibility;

        public View(Context context)
        {
            Context = context;
        }

        public View(Context context, IAttributeSet attrs) : this(context)
        {
            var values = XmlAttributes.Of(attrs);
            if (values.TryGetValue("id", out var id))
            {
                Id = ResourceTable.GetReferenceId(id);
            }

            if (values.TryGetValue("visibility", out var visibility))
            {
                _visibility = (ViewStates) Enum.Parse(typeof(ViewStates), visibility, true);
            }
        }

        public View(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs)
        {
        }

        public View(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : this(context, attrs)
        {
        }

        protected View(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public event EventHandler Click;

        public event EventHandler<TouchEventArgs> Touch;

        public Context Context { get; }

        public virtual int Id { get; set; } = -1;

        public virtual ViewStates Visibility
        {
            get => _visibility;
            set => _visibility = value;
        }

        public bool Enabled { get; set; } = true;

        public Drawable Background { get; set; }

        public ViewGroup.LayoutParams LayoutParameters { get; set; }

        public ViewGroup Parent { get; internal set; }

        public virtual TextAlignment TextAlignment { get; set; }

        public IBinder WindowToken { get; } = new Binder();

        public bool IsFocused { get; internal set; }

        /// <summary>
        /// Every view reports the device screen width, unlike Android, which gives each view its
        /// own laid-out width.
        /// </summary>
        public int Width => Device.ScreenWidth;

        /// <summary>
        /// Counts up with no wrap, unlike Android, which wraps back to 1 before its reserved id
        /// range.
        /// </summary>
        public static int GenerateViewId() => Interlocked.Increment(ref _nextGeneratedId);

        public static View Inflate(Context context, int resource, ViewGroup root) =>
            LayoutInflater.From(context).Inflate(resource, root);

        public T FindViewById<T>(int id) where T : View => FindView(id) as T;

        /// <summary>
        /// A view with no id keeps -1, so FindViewById(-1) returns the first such view, unlike
        /// Android, which returns null for that id.
        /// </summary>
        internal virtual View FindView(int id) => Id == id ? this : null;

        public void SetBackgroundResource(int resid) => Background = Context.Resources.GetDrawable(resid);

        /// <summary>
        /// Empty body: nothing is redrawn.
        /// </summary>
        public void Invalidate()
        {
        }

        public virtual void ClearFocus()
        {
            IsFocused = false;
        }

        internal virtual void RequestFocus()
        {
            foreach (var view in Device.FocusableViews(this).Where(v => v != this))
            {
                view.ClearFocus();
            }

            IsFocused = true;
        }

        public bool PerformClick()
        {
            // A disabled view refuses the click here, unlike Android, whose PerformClick calls the
            // listener whatever the enabled state.
            if (!Enabled || Click == null)
            {
                return false;
            }

            Click(this, EventArgs.Empty);
            return true;
        }

        public virtual bool OnTouchEvent(MotionEvent e)
        {
            // Any Up clicks, with no earlier Down, pressed state or bounds check; and a disabled
            // view returns false, whereas Android still consumes events for a disabled clickable
            // view.
            if (e.Action == MotionEventActions.Up && Enabled)
            {
                PerformClick();
            }

            return Enabled;
        }

        internal bool DispatchTouchEvent(MotionEvent e)
        {
            if (Touch != null && Enabled)
            {
                var args = new TouchEventArgs(true, e);
                Touch(this, args);
                if (args.Handled)
                {
                    return true;
                }
            }

            return OnTouchEvent(e);
        }

        protected virtual void OnFinishInflate()
        {
        }

        internal void FinishInflate() => OnFinishInflate();

        public class TouchEventArgs : EventArgs
        {
            public TouchEventArgs(bool handled, MotionEvent e)
            {
                Handled = handled;
                Event = e;
            }

            public bool Handled { get; set; }

            public MotionEvent Event { get; }
        }
    }

    public class ViewGroup : View
    {
        private readonly List<View> _children = new List<View>();

        public ViewGroup(Context context) : base(context)
        {
        }

        public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs)
        {
        }

        public ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs)
        {
        }

        protected ViewGroup(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public int ChildCount
        {
            get
            {
                lock (_children)
                {
                    return _children.Count;
                }
            }
        }

        internal IList<View> Children
        {
            get
            {
                lock (_children)
                {
                    return _children.ToList();
                }
            }
        }

        public View GetChildAt(int index)
        {
            lock (_children)
            {
                return index >= 0 && index < _children.Count ? _children[index] : null;
            }
        }

        public virtual void AddView(View child)
        {
            if (child.Parent != null)
            {
                throw new IllegalStateException("The specified child already has a parent.");
            }

            lock (_children)
            {
                _children.Add(child);
            }

            child.Parent = this;
        }

        public void RemoveView(View child)
        {
            lock (_children)
            {
                _children.Remove(child);
            }

            // Clears the parent even when the child was not in this group, unlike Android, which
            // leaves such a child alone.
            child.Parent = null;
        }

        public void RemoveAllViews()
        {
            foreach (var child in Children)
            {
                RemoveView(child);
            }
        }

        internal override View FindView(int id)
        {
            return base.FindView(id) ?? Children.Select(child => child.FindView(id)).FirstOrDefault(found => found != null);
        }

        /// <summary>
        /// Called by the inflater for each XML child, with the child's attributes.
        /// </summary>
        internal virtual void AddInflatedView(View child, IAttributeSet attrs) => AddView(child);

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public int Width { get; set; }

            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height)
            {
            }

            public int LeftMargin { get; set; }
            public int TopMargin { get; set; }
            public int RightMargin { get; set; }
            public int BottomMargin { get; set; }

            public void SetMargins(int left, int top, int right, int bottom)
            {
                LeftMargin = left;
                TopMargin = top;
                RightMargin = right;
                BottomMargin = bottom;
            }
        }
    }

    public class Window : Java.Lang.Object
    {
        internal Window(View decorView)
        {
            DecorView = decorView;
        }

        public View DecorView { get; }
    }

    public interface IMenuItem
    {
        int ItemId { get; }
        bool IsChecked { get; }
        ICharSequence TitleFormatted { get; }
        IMenuItem SetChecked(bool @checked);
    }

    public interface IMenu
    {
        int Size();
        IMenuItem GetItem(int index);
        IMenuItem FindItem(int id);
    }

    internal sealed class Menu : Java.Lang.Object, IMenu
    {
        internal readonly List<MenuItem> Items = new List<MenuItem>();

        public int Size() => Items.Count;

        public IMenuItem GetItem(int index) => Items[index];

        public IMenuItem FindItem(int id) => Items.FirstOrDefault(i => i.ItemId == id);
    }

    internal sealed class MenuItem : Java.Lang.Object, IMenuItem
    {
        private readonly Menu _menu;
        private bool _checked;

        internal MenuItem(Menu menu, int id, string title, int group, bool checkable, bool exclusive)
        {
            _menu = menu;
            ItemId = id;
            Title = title;
            Group = group;
            Checkable = checkable;
            Exclusive = exclusive;
        }

        public int ItemId { get; }

        internal string Title { get; }

        internal int Group { get; }

        internal bool Checkable { get; }

        internal bool Exclusive { get; }

        public bool IsChecked => _checked;

        public ICharSequence TitleFormatted => new Java.Lang.String(Title);

        /// <summary>
        /// In a single-choice group any call checks this item and unchecks the others.
        /// </summary>
        public IMenuItem SetChecked(bool @checked)
        {
            if (Exclusive)
            {
                foreach (var item in _menu.Items.Where(i => i.Group == Group))
                {
                    item._checked = item == this;
                }
            }
            else if (Checkable)
            {
                _checked = @checked;
            }

            return this;
        }
    }

    public class MenuInflater : Java.Lang.Object
    {
        public void Inflate(int menuRes, IMenu menu)
        {
            var target = (Menu) menu;
            var group = 0;
            foreach (var element in ResourceTable.GetDocument("menu", menuRes).Root.Elements())
            {
                var inGroup = element.Name.LocalName == "group";
                var behavior = (string) element.Attribute(ResourceTable.AndroidNs + "checkableBehavior");
                // Each top-level element gets a new group number, so a standalone item has its own
                // group; in Android such items are in group 0 and a group's id comes from its
                // android:id. android:checkable is not read, so a standalone item is never
                // checkable.
                group++;
                foreach (var item in inGroup ? element.Elements() : new[] { element })
                {
                    target.Items.Add(new MenuItem(target,
                        ResourceTable.GetReferenceId((string) item.Attribute(ResourceTable.AndroidNs + "id")),
                        ResourceTable.Resolve((string) item.Attribute(ResourceTable.AndroidNs + "title")), group,
                        inGroup && behavior != null && behavior != "none", inGroup && behavior == "single"));
                }
            }
        }
    }

    public class LayoutInflater : Java.Lang.Object
    {
        private readonly Context _context;

        private LayoutInflater(Context context)
        {
            _context = context;
        }

        public static LayoutInflater From(Context context) => new LayoutInflater(context);

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        public View Inflate(int resource, ViewGroup root, bool attachToRoot) =>
            Inflater.Inflate(_context, resource, root, attachToRoot);
    }
}

namespace Android.Views.InputMethods
{
    public enum ImeAction
    {
        ImeNull = 0,
        None = 1,
        Go = 2,
        Search = 3,
        Send = 4,
        Next = 5,
        Done = 6
    }

    [Flags]
    public enum HideSoftInputFlags
    {
        None = 0,
        ImplicitOnly = 1,
        NotAlways = 2
    }

    public class InputMethodManager : Java.Lang.Object
    {
        /// <summary>
        /// Reports success for any non-null token, unlike Android, which returns whether the
        /// keyboard was actually hidden.
        /// </summary>
        public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags) => windowToken != null;
    }
}
