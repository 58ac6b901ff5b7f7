// Stand-in for Mono.Android's Android.Widget types that the app calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Host;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Java.Lang;

namespace Android.Widget
{
    public enum Orientation
    {
        Horizontal = 0,
        Vertical = 1
    }

    public class TextView : View
    {
        private ICharSequence _text = new Java.Lang.String(string.Empty);
        private Drawable[] _compoundDrawables = new Drawable[4];

        public TextView(Context context) : base(context)
        {
        }

        public TextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            // Only the hint and text attributes are read in this stub; Android's TextView also
            // applies the many other XML attributes it supports, such as text size, color and
            // input type.
            var values = XmlAttributes.Of(attrs);
            Hint = values.TryGetValue("hint", out var hint) ? ResourceTable.Resolve(hint) : null;
            if (values.TryGetValue("text", out var text))
            {
                SetText(new Java.Lang.String(ResourceTable.Resolve(text)), BufferType.Normal);
            }
        }

        /// <summary>
        /// The defStyleAttr argument is ignored in this stub, so no default style is applied;
        /// Android's TextView applies the style that attribute names.
        /// </summary>
        public TextView(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs)
        {
        }

        protected TextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged;

        public event EventHandler<EditorActionEventArgs> EditorAction;

        public string Text
        {
            get => _text?.ToString();
            set => SetText(value == null ? null : new Java.Lang.String(value), BufferType.Normal);
        }

        public ICharSequence TextFormatted => _text;

        public string Hint { get; set; }

        public float LetterSpacing { get; set; }

        public Typeface Typeface { get; set; }

        public Color TextColor { get; private set; }

        public float TextSize { get; private set; }

        /// <summary>
        /// Only the intrinsic width of the right compound drawable is returned in this stub;
        /// Android's getTotalPaddingRight also adds the view's right padding and the drawable
        /// padding.
        /// </summary>
        public int TotalPaddingRight => _compoundDrawables[2]?.IntrinsicWidth ?? 0;

        public virtual void SetText(ICharSequence text, BufferType type)
        {
            _text = text ?? new Java.Lang.String(string.Empty);
            OnTextSet();
            AfterTextChanged?.Invoke(this, new AfterTextChangedEventArgs(_text));
        }

        internal virtual void OnTextSet()
        {
        }

        public void SetTextColor(Color color) => TextColor = color;

        /// <summary>
        /// The unit argument is ignored and size is stored as given in this stub; Android converts
        /// size by that unit (for example sp or dp) into pixels, and its TextSize reports pixels.
        /// </summary>
        public void SetTextSize(ComplexUnitType unit, float size) => TextSize = size;

        /// <summary>
        /// Line spacing is not stored or applied in this stub; Android changes the text's line
        /// spacing by these values.
        /// </summary>
        public void SetLineSpacing(float add, float mult)
        {
        }

        public Drawable[] GetCompoundDrawables() => _compoundDrawables.ToArray();

        public void SetCompoundDrawablesWithIntrinsicBounds(Drawable left, Drawable top, Drawable right, Drawable bottom)
        {
            // Bounds are not set on the drawables in this stub; Android sets each drawable's
            // bounds to its intrinsic width and height.
            _compoundDrawables = new[] { left, top, right, bottom };
        }

        /// <summary>
        /// An editor action from the keyboard; unhandled actions are left to the system.
        /// </summary>
        internal bool OnEditorAction(ImeAction actionId, KeyEvent keyEvent)
        {
            if (EditorAction == null)
            {
                return false;
            }

            var args = new EditorActionEventArgs(true, actionId, keyEvent);
            EditorAction(this, args);
            return args.Handled;
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            if (this is EditText && e.Action == MotionEventActions.Up)
            {
                RequestFocus();
            }

            return base.OnTouchEvent(e);
        }

        public enum BufferType
        {
            Normal = 0,
            Spannable = 1,
            Editable = 2
        }

        public class EditorActionEventArgs : EventArgs
        {
            public EditorActionEventArgs(bool handled, ImeAction actionId, KeyEvent e)
            {
                Handled = handled;
                ActionId = actionId;
                Event = e;
            }

            public bool Handled { get; set; }

            public ImeAction ActionId { get; }

            public KeyEvent Event { get; }
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context)
        {
        }

        public EditText(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context)
        {
        }

        public Button(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public Button(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected Button(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    public class CompoundButton : Button
    {
        private bool _checked;

        public CompoundButton(Context context) : base(context)
        {
        }

        public CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        /// <summary>
        /// Listeners hear of a change only, whether it came from the user or from code.
        /// </summary>
        public bool Checked
        {
            get => _checked;
            set
            {
                if (_checked == value)
                {
                    return;
                }

                _checked = value;
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
            }
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            if (e.Action == MotionEventActions.Up && Enabled)
            {
                Checked = !Checked;
            }

            return base.OnTouchEvent(e);
        }

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked)
            {
                IsChecked = isChecked;
            }

            public bool IsChecked { get; }
        }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context)
        {
        }

        public ImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        internal Drawable Image { get; private set; }

        internal ColorStateList ImageTintList { get; set; }

        public void SetImageResource(int resId) => Image = resId == 0 ? null : Context.Resources.GetDrawable(resId);

        public void SetImageDrawable(Drawable drawable) => Image = drawable;

        /// <summary>
        /// The scale type is discarded in this stub; Android's ImageView uses it to scale and
        /// position the image.
        /// </summary>
        public void SetScaleType(ScaleType scaleType)
        {
        }

        public sealed class ScaleType : Java.Lang.Object
        {
            public static readonly ScaleType Center = new ScaleType();
        }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context)
        {
        }

        public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        /// <summary>
        /// defStyleAttr is ignored in this stub and the two-argument base constructor is used;
        /// Android's LinearLayout applies the default style it names.
        /// </summary>
        public LinearLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs)
        {
        }

        /// <summary>
        /// Both defStyleAttr and defStyleRes are ignored in this stub; Android's LinearLayout
        /// applies those default styles.
        /// </summary>
        public LinearLayout(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs)
        {
        }

        protected LinearLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public Orientation Orientation { get; set; }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }

            public float Weight { get; set; }
        }
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context)
        {
        }

        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class AdapterView : ViewGroup
    {
        public AdapterView(Context context) : base(context)
        {
        }

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id)
            {
                Parent = parent;
                View = view;
                Position = position;
                Id = id;
            }

            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }
    }

    public abstract class BaseAdapter : Java.Lang.Object
    {
        internal event EventHandler Changed;

        public abstract int Count { get; }

        public abstract long GetItemId(int position);

        public abstract View GetView(int position, View convertView, ViewGroup parent);

        internal abstract object GetItemObject(int position);

        public void NotifyDataSetChanged() => Changed?.Invoke(this, EventArgs.Empty);

        public void NotifyDataSetInvalidated() => Changed?.Invoke(this, EventArgs.Empty);
    }

    public abstract class BaseAdapter<T> : BaseAdapter
    {
        public abstract T this[int position] { get; }

        internal override object GetItemObject(int position) => this[position];
    }

    public interface IFilterable
    {
        Filter Filter { get; }
    }

    public abstract class Filter : Java.Lang.Object
    {
        private readonly object _gate = new object();
        private int _latestRequest;

        protected abstract FilterResults PerformFiltering(ICharSequence constraint);

        protected abstract void PublishResults(ICharSequence constraint, FilterResults results);

        /// <summary>
        /// Filters on a worker thread, then publishes on the UI thread; only the latest request is
        /// published.
        /// </summary>
        internal void InvokeFilter(ICharSequence constraint, Action<int> onComplete)
        {
            int request;
            lock (_gate)
            {
                request = ++_latestRequest;
            }

            Task.Run(() =>
            {
                FilterResults results;
                lock (_gate)
                {
                    if (request != _latestRequest)
                    {
                        return;
                    }

                    results = PerformFiltering(constraint);
                }

                Device.Post(() =>
                {
                    if (request != _latestRequest)
                    {
                        return;
                    }

                    PublishResults(constraint, results);
                    onComplete?.Invoke(results?.Count ?? 0);
                });
            });
        }

        public class FilterResults : Java.Lang.Object
        {
            public object Values { get; set; }

            public int Count { get; set; }
        }
    }

    public class AutoCompleteTextView : EditText
    {
        private BaseAdapter _adapter;
        private bool _blockCompletion;

        public AutoCompleteTextView(Context context) : base(context)
        {
        }

        public AutoCompleteTextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public event EventHandler<AdapterView.ItemClickEventArgs> ItemClick;

        public int Threshold { get; set; } = 2;

        public bool IsPopupShowing { get; private set; }

        internal FrameLayout Popup => new FrameLayout(Context);

        public BaseAdapter Adapter
        {
            get => _adapter;
            set
            {
                if (_adapter != null)
                {
                    _adapter.Changed -= OnAdapterChanged;
                }

                _adapter = value;
                if (_adapter != null)
                {
                    _adapter.Changed += OnAdapterChanged;
                }
            }
        }

        private bool EnoughToFilter => (Text?.Length ?? 0) >= Threshold;

        /// <summary>
        /// Only a flag is set in this stub and no popup window is shown; Android's
        /// AutoCompleteTextView displays its dropdown list.
        /// </summary>
        public void ShowDropDown() => IsPopupShowing = true;

        public void DismissDropDown() => IsPopupShowing = false;

        public override void ClearFocus()
        {
            base.ClearFocus();
            DismissDropDown();
        }

        private void OnAdapterChanged(object sender, EventArgs e)
        {
            if (IsPopupShowing && _adapter.Count == 0)
            {
                DismissDropDown();
            }
        }

        /// <summary>
        /// As the user types, the adapter's filter runs from Threshold characters on; below it the
        /// dropdown closes and the filter is cleared.
        /// </summary>
        internal override void OnTextSet()
        {
            if (_blockCompletion || !(_adapter is IFilterable filterable))
            {
                return;
            }

            if (!EnoughToFilter)
            {
                DismissDropDown();
                filterable.Filter.InvokeFilter(null, null);
                return;
            }

            filterable.Filter.InvokeFilter(TextFormatted, count =>
            {
                if (count > 0 && EnoughToFilter && IsFocused)
                {
                    ShowDropDown();
                }
                else
                {
                    DismissDropDown();
                }
            });
        }

        /// <summary>
        /// Picking a dropdown row puts the item's text in the field and raises ItemClick.
        /// </summary>
        internal void PerformCompletion(int position)
        {
            var item = _adapter.GetItemObject(position);
            _blockCompletion = true;
            try
            {
                Text = item?.ToString();
            }
            finally
            {
                _blockCompletion = false;
            }

            DismissDropDown();
            ItemClick?.Invoke(this, new AdapterView.ItemClickEventArgs(null, null, position, _adapter.GetItemId(position)));
        }
    }
}
