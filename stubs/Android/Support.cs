// Stand-in for the Android support libraries (v4, v7 appcompat/recyclerview, design) that the app
// calls.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Host;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;


namespace Android.Support.V4.Content
{
    public static class ContextCompat
    {
        public static global::Android.Graphics.Drawables.Drawable GetDrawable(Context context, int id) => context.GetDrawable(id);

        public static int GetColor(Context context, int id) => ResourceTable.GetColor(id);
    }
}

namespace Android.Support.V4.Content.Res
{
    public static class ResourcesCompat
    {
        /// <summary>
        /// The app ships no font resources, so every lookup fails as Android's does for an id that
        /// names no font.
        /// </summary>
        public static Typeface GetFont(Context context, int id) =>
            throw new Resources.NotFoundException($"Font resource ID #0x{id:x}");
    }
}

namespace Android.Support.V4.Graphics.Drawable
{
    public static class DrawableCompat
    {
        public static void SetTint(global::Android.Graphics.Drawables.Drawable drawable, int tint) => drawable.Tint = tint;
    }
}

namespace Android.Support.V4.Widget
{
    public class SwipeRefreshLayout : ViewGroup
    {
        public SwipeRefreshLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public event EventHandler Refresh;

        public bool Refreshing { get; set; }

        /// <summary>
        /// The user's pull: shows the spinner and raises Refresh.
        /// </summary>
        internal void PerformRefresh()
        {
            Refreshing = true;
            Refresh?.Invoke(this, EventArgs.Empty);
        }
    }

    public static class ImageViewCompat
    {
        public static void SetImageTintList(ImageView view, ColorStateList tintList) => view.ImageTintList = tintList;
    }
}

namespace Android.Support.V7.App
{
    public class ActionBar : Java.Lang.Object
    {
        internal bool ShowTitle { get; private set; } = true;
        internal bool ShowHome { get; private set; }
        internal bool HomeAsUp { get; private set; }
        internal global::Android.Graphics.Drawables.Drawable HomeAsUpIndicator { get; private set; }

        public void SetDisplayShowTitleEnabled(bool showTitle) => ShowTitle = showTitle;

        public void SetDisplayShowHomeEnabled(bool showHome) => ShowHome = showHome;

        public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp) => HomeAsUp = showHomeAsUp;

        public void SetDefaultDisplayHomeAsUpEnabled(bool enabled) => HomeAsUp = enabled;

        public void SetHomeAsUpIndicator(global::Android.Graphics.Drawables.Drawable indicator) => HomeAsUpIndicator = indicator;
    }

    public class AppCompatActivity : Activity
    {
        public ActionBar SupportActionBar { get; private set; }

        internal V7.Widget.Toolbar SupportToolbar { get; private set; }

        public void SetSupportActionBar(V7.Widget.Toolbar toolbar)
        {
            SupportToolbar = toolbar;
            SupportActionBar = toolbar == null ? null : new ActionBar();
        }
    }
}

namespace Android.Support.V7.Widget
{
    public class Toolbar : ViewGroup
    {
        public Toolbar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class AppCompatTextView : TextView
    {
        public AppCompatTextView(Context context) : base(context)
        {
        }

        public AppCompatTextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public AppCompatTextView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected AppCompatTextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    public class AppCompatButton : Button
    {
        public AppCompatButton(Context context) : base(context)
        {
        }

        public AppCompatButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public AppCompatButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected AppCompatButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    public class AppCompatImageView : ImageView
    {
        public AppCompatImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class SwitchCompat : CompoundButton
    {
        public SwitchCompat(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public const int Horizontal = 0;
        public const int Vertical = 1;

        public LinearLayoutManager(Context context) : this(context, Vertical, false)
        {
        }

        public LinearLayoutManager(Context context, int orientation, bool reverseLayout)
        {
            // Any int is kept as the orientation, unlike LinearLayoutManager, which throws
            // IllegalArgumentException for values other than Horizontal and Vertical.
            Orientation = orientation;
            ReverseLayout = reverseLayout;
        }

        public int Orientation { get; }

        public bool ReverseLayout { get; }
    }

    /// <summary>
    /// Binds every item whenever its adapter notifies, reusing a holder while its view type holds.
    /// </summary>
    public class RecyclerView : ViewGroup
    {
        private readonly List<ItemDecoration> _decorations = new List<ItemDecoration>();
        private readonly List<Tuple<int, ViewHolder>> _holders = new List<Tuple<int, ViewHolder>>();
        private Adapter _adapter;

        public RecyclerView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        internal LayoutManager Layout { get; private set; }

        public void SetLayoutManager(LayoutManager layout) => Layout = layout;

        public void AddItemDecoration(ItemDecoration decor) => _decorations.Add(decor);

        public void SetAdapter(Adapter adapter)
        {
            _adapter?.Observers.Remove(this);
            _adapter = adapter;
            _adapter?.Observers.Add(this);
            Rebind();
        }

        internal void Rebind()
        {
            lock (_holders)
            {
                RemoveAllViews();
                var count = _adapter?.ItemCount ?? 0;
                for (var position = 0; position < count; position++)
                {
                    var viewType = _adapter.GetItemViewType(position);
                    // Holders are reused by position, not pooled by view type as RecyclerView
                    // does: a holder is kept only if the same position had the same type last
                    // time. For example, types [0, 1] followed by [1, 1] create a new holder for
                    // position 0 and keep the one at position 1.
                    if (position >= _holders.Count || _holders[position].Item1 != viewType)
                    {
                        var created = Tuple.Create(viewType, _adapter.OnCreateViewHolder(this, viewType));
                        if (position < _holders.Count)
                        {
                            _holders[position] = created;
                        }
                        else
                        {
                            _holders.Add(created);
                        }
                    }

                    var holder = _holders[position].Item2;
                    _adapter.OnBindViewHolder(holder, position);
                    foreach (var decoration in _decorations)
                    {
                        // Each decoration gets a fresh Rect whose offsets are thrown away, so
                        // decorations never inset items, unlike RecyclerView.
                        decoration.GetItemOffsets(new Rect(), holder.ItemView, this, new State());
                    }

                    holder.ItemView.Parent?.RemoveView(holder.ItemView);
                    AddView(holder.ItemView);
                }

                // Drops holders past the new item count, so shrinking from 5 items to 3 discards
                // the last 2.
                _holders.RemoveRange(count, _holders.Count - count);
            }
        }

        public abstract class Adapter : Java.Lang.Object
        {
            internal readonly List<RecyclerView> Observers = new List<RecyclerView>();

            public abstract int ItemCount { get; }

            public virtual int GetItemViewType(int position) => 0;

            public abstract void OnBindViewHolder(ViewHolder holder, int position);

            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);

            public void NotifyDataSetChanged()
            {
                foreach (var recyclerView in Observers.ToList())
                {
                    recyclerView.Rebind();
                }
            }
        }

        public abstract class ViewHolder : Java.Lang.Object
        {
            protected ViewHolder(View itemView)
            {
                // Throws ArgumentNullException, whereas the support library throws
                // IllegalArgumentException for a null item view.
                ItemView = itemView ?? throw new ArgumentNullException(nameof(itemView));
            }

            protected ViewHolder(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
            {
            }

            public View ItemView { get; }
        }

        public abstract class ItemDecoration : Java.Lang.Object
        {
            public virtual void GetItemOffsets(Rect outRect, View view, RecyclerView parent, State state)
            {
            }
        }

        public abstract class LayoutManager : Java.Lang.Object
        {
        }

        public class State : Java.Lang.Object
        {
        }
    }
}

namespace Android.Support.Design.Widget
{
    public class CoordinatorLayout : ViewGroup
    {
        public CoordinatorLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        internal Snackbar ShownSnackbar { get; set; }

        /// <summary>
        /// Creates the child's app:layout_behavior through its (Context, IAttributeSet) constructor.
        /// </summary>
        internal override void AddInflatedView(View child, IAttributeSet attrs)
        {
            // Every child gets MatchParent in both directions and its layout_width and
            // layout_height attributes are ignored, unlike CoordinatorLayout, which reads them.
            var layoutParams = new LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent);
            child.LayoutParameters = layoutParams;
            if (XmlAttributes.Of(attrs).TryGetValue("layout_behavior", out var behaviorName))
            {
                var behaviorType = Inflater.FindType(behaviorName)
                                   ?? throw new InvalidOperationException($"Could not inflate Behavior subclass {behaviorName}");
                layoutParams.Behavior = (Behavior) Activator.CreateInstance(behaviorType, Context, attrs);
            }

            base.AddInflatedView(child, attrs);
        }

        public new class LayoutParams : MarginLayoutParams
        {
            private Behavior _behavior;

            public LayoutParams(int width, int height) : base(width, height)
            {
            }

            public int DodgeInsetEdges { get; set; }

            public Behavior Behavior
            {
                get => _behavior;
                set
                {
                    // The behavior being replaced is not told it was detached, and setting the
                    // same behavior again attaches it again; CoordinatorLayout calls
                    // OnDetachedFromLayoutParams on the old behavior and only acts when the value
                    // changes.
                    _behavior = value;
                    _behavior?.OnAttachedToLayoutParams(this);
                }
            }
        }

        public class Behavior : Java.Lang.Object
        {
            public Behavior()
            {
            }

            public Behavior(Context context, IAttributeSet attrs)
            {
            }

            protected Behavior(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
            {
            }

            public virtual void OnAttachedToLayoutParams(LayoutParams @params)
            {
            }
        }
    }

    public class FloatingActionButton : ImageView
    {
        public FloatingActionButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class Snackbar : Java.Lang.Object
    {
        public const int LengthIndefinite = -2;
        public const int LengthShort = -1;
        public const int LengthLong = 0;

        private readonly CoordinatorLayout _parent;

        private Snackbar(CoordinatorLayout parent, string text)
        {
            _parent = parent;
            var layout = new FrameLayout(parent.Context);
            var content = new FrameLayout(parent.Context);
            layout.AddView(content);
            content.AddView(new TextView(parent.Context) { Id = ResourceTable.GetId("id", "snackbar_text"), Text = text });
            View = layout;
            Text = text;
        }

        public View View { get; }

        internal string Text { get; }

        public static Snackbar Make(View view, string text, int duration)
        {
            var parent = view;
            // Only a CoordinatorLayout ancestor is accepted, unlike Snackbar, which can also fall
            // back to the window's content frame. The duration argument is ignored.
            while (parent != null && !(parent is CoordinatorLayout))
            {
                parent = parent.Parent;
            }

            return new Snackbar((CoordinatorLayout) parent
                                ?? throw new ArgumentException("No suitable parent found from the given view."), text);
        }

        /// <summary>
        /// Only records this snackbar on the parent; it is never queued, drawn or dismissed after
        /// its duration.
        /// </summary>
        public void Show() => _parent.ShownSnackbar = this;
    }
}
