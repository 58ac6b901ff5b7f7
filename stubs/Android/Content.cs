// Stand-in for Mono.Android's Android.Content and Android.Content.Res types that the app calls.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Host;
using Android.OS;
using Android.Util;
using Android.Views.InputMethods;
using Java.Lang;

namespace Android.Content
{
    /// <summary>
    /// Imitates Android's Context, Intent, clipboard and resource classes over ResourceTable, so
    /// themes, styles and attributes come back as plain strings read from that table.
    /// </summary>
    public abstract class Context : Java.Lang.Object
    {
        public const string ClipboardService = "clipboard";
        public const string InputMethodService = "input_method";

        private static readonly ClipboardManager Clipboard = new ClipboardManager();
        private static readonly InputMethodManager InputMethods = new InputMethodManager();

        protected Context()
        {
        }

        protected Context(IntPtr javaReference, Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        internal int ThemeResourceId { get; set; }

        public Res.Resources Resources { get; } = new Res.Resources();

        /// <summary>
        /// Each read builds a new Theme from the stored id, whereas Android returns the same Theme
        /// object every time.
        /// </summary>
        public Res.Resources.Theme Theme => new Res.Resources.Theme(ThemeResourceId);

        public virtual Context ApplicationContext => Application.Context;

        public virtual void SetTheme(int resid)
        {
            ThemeResourceId = resid;
        }

        public string GetString(int resId) => Resources.GetString(resId);

        public Drawable GetDrawable(int id) => Resources.GetDrawable(id);

        /// <summary>
        /// defStyleAttr, defStyleRes and the theme are ignored, so an attribute missing from the
        /// set reads as null; Android falls back to the style and the theme.
        /// </summary>
        public Res.TypedArray ObtainStyledAttributes(IAttributeSet set, int[] attrs, int defStyleAttr, int defStyleRes)
        {
            var values = attrs.Select(attr =>
            {
                var name = ResourceTable.GetEntryName(attr);
                for (var i = 0; i < (set?.AttributeCount ?? 0); i++)
                {
                    if (set.GetAttributeName(i) == name)
                    {
                        return set.GetAttributeValue(i);
                    }
                }

                return null;
            }).ToArray();

            return new Res.TypedArray(values);
        }

        public virtual Java.Lang.Object GetSystemService(string name)
        {
            switch (name)
            {
                case ClipboardService:
                    return Clipboard;
                case InputMethodService:
                    return InputMethods;
                default:
                    return null;
            }
        }

        public abstract void StartActivity(Intent intent);

        internal static void ResetServices()
        {
            Clipboard.PrimaryClip = null;
        }
    }

    [Flags]
    public enum ActivityFlags
    {
        ClearTop = 0x4000000,
        NewTask = 0x10000000
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";

        private readonly Dictionary<string, Parcel> _extras = new Dictionary<string, Parcel>();

        public Intent()
        {
        }

        public Intent(string action, Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }

        public Intent(Context packageContext, Type type)
        {
            Component = type;
        }

        public string Action { get; }

        public Net.Uri Data { get; }

        internal Type Component { get; }

        public ActivityFlags Flags { get; private set; }

        public Intent SetFlags(ActivityFlags flags)
        {
            Flags = flags;
            return this;
        }

        public Intent PutExtra(string name, IParcelable value)
        {
            _extras[name] = Parcel.Marshal(value);
            return this;
        }

        public IParcelable GetParcelableExtra(string name) =>
            _extras.TryGetValue(name, out var value) ? value?.Unmarshal() : null;

        public override string ToString() => $"Intent {{ act={Action} dat={Data} cmp={Component?.Name} }}";
    }

    public class ActivityNotFoundException : Throwable
    {
        public ActivityNotFoundException(string message) : base(message)
        {
        }
    }

    public class ClipboardManager : Java.Lang.Object
    {
        public ClipData PrimaryClip { get; set; }
    }

    public class ClipDescription : Java.Lang.Object
    {
        public const string MimetypeTextPlain = "text/plain";
    }

    public class ClipData : Java.Lang.Object
    {
        private readonly Item _item;

        public ClipData(ICharSequence label, string[] mimeTypes, Item item)
        {
            Label = label?.ToString();
            _item = item;
        }

        internal string Label { get; }

        /// <summary>
        /// Gives only the item text, unlike Android, whose ClipData.toString describes the whole
        /// clip.
        /// </summary>
        public override string ToString() => _item?.Text;

        public class Item : Java.Lang.Object
        {
            public Item(string text)
            {
                Text = text;
            }

            public string Text { get; }
        }
    }
}

namespace Android.Content.Res
{
    public class Resources : Java.Lang.Object
    {
        public string GetString(int id) => ResourceTable.GetString(id);

        /// <summary>
        /// Math.Round rounds halves to even and can give 0, whereas Android rounds halves up and
        /// makes any nonzero size at least one pixel.
        /// </summary>
        public int GetDimensionPixelSize(int id) => (int) System.Math.Round(ResourceTable.GetDimension(id));

        internal Drawable GetDrawable(int id)
        {
            var name = ResourceTable.GetEntryName(id);
            return name == null ? throw new NotFoundException($"Resource ID #0x{id:x}") : new Drawable(name);
        }

        public class NotFoundException : Throwable
        {
            public NotFoundException(string message) : base(message)
            {
            }
        }

        public class Theme : Java.Lang.Object
        {
            internal Theme(int styleId)
            {
                StyleId = styleId;
            }

            internal int StyleId { get; }

            /// <summary>
            /// Reads the attribute from the theme's style; a reference gives its id, and colours
            /// their value in Data.
            /// </summary>
            public bool ResolveAttribute(int resid, TypedValue outValue, bool resolveRefs)
            {
                var value = ResourceTable.GetStyleItem(StyleId, ResourceTable.GetEntryName(resid));
                if (value == null)
                {
                    return false;
                }

                // resolveRefs is not read here, unlike Android.
                outValue.ResourceId = ResourceTable.GetReferenceId(value);
                var literal = ResourceTable.Resolve(value);
                outValue.String = literal;
                if (literal.StartsWith("#"))
                {
                    outValue.Data = ResourceTable.ParseColor(literal);
                }

                return true;
            }
        }
    }

    /// <summary>
    /// The raw values of the attributes a view asked for, resolved as they are read.
    /// </summary>
    public class TypedArray : Java.Lang.Object
    {
        private readonly string[] _values;

        internal TypedArray(string[] values)
        {
            _values = values;
        }

        private string this[int index] => index >= 0 && index < _values.Length ? _values[index] : null;

        public int GetResourceId(int index, int defValue)
        {
            var id = ResourceTable.GetReferenceId(this[index]);
            return id != 0 ? id : defValue;
        }

        public int GetDimensionPixelSize(int index, int defValue) =>
            this[index] == null ? defValue : (int) System.Math.Round(ResourceTable.ParseDimension(this[index]));

        public Color GetColor(int index, int defValue) =>
            new Color(this[index] == null ? defValue : ResourceTable.ParseColor(this[index]));

        public string GetString(int index) => this[index] == null ? null : ResourceTable.Resolve(this[index]);

        public float GetFloat(int index, float defValue) =>
            this[index] == null ? defValue : float.Parse(ResourceTable.Resolve(this[index]), System.Globalization.CultureInfo.InvariantCulture);

        /// <summary>
        /// Does nothing, so the array stays readable afterwards; in Android, reading a recycled
        /// TypedArray throws.
        /// </summary>
        public void Recycle()
        {
        }
    }

    public class ColorStateList : Java.Lang.Object
    {
        private ColorStateList(Color color)
        {
            DefaultColor = color;
        }

        public Color DefaultColor { get; }

        public static ColorStateList ValueOf(Color color) => new ColorStateList(color);
    }
}
