// Stand-in for Mono.Android's Android.OS, Android.Net, Android.Util, Android.Graphics and
// Android.Text types that the app calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Android.Runtime;
using Java.Interop;
using Java.Lang;

namespace Android.OS
{
    public interface IParcelable
    {
        int DescribeContents();
        void WriteToParcel(Parcel dest, [GeneratedEnum] ParcelableWriteFlags flags);
    }

    public interface IParcelableCreator
    {
        Java.Lang.Object CreateFromParcel(Parcel source);
        Java.Lang.Object[] NewArray(int size);
    }

    [Flags]
    public enum ParcelableWriteFlags
    {
        None = 0,
        ReturnValue = 1
    }

    public interface IBinder
    {
    }

    internal sealed class Binder : Java.Lang.Object, IBinder
    {
    }

    /// <summary>
    /// A flat sequence of values, read back in the order written, as across processes.
    /// </summary>
    public sealed class Parcel : Java.Lang.Object
    {
        private readonly List<object> _values = new List<object>();
        private int _position;

        public void WriteInt(int value) => _values.Add(value);

        /// <summary>
        /// Values come back as boxed objects, so reading past the end or reading a different type
        /// throws, where Android's readInt gives 0 past the end of the data.
        /// </summary>
        public int ReadInt() => (int) _values[_position++];

        public void WriteString(string value) => _values.Add(value);

        public string ReadString() => (string) _values[_position++];

        public void WriteIntArray(int[] value)
        {
            WriteInt(value?.Length ?? -1);
            foreach (var item in value ?? new int[0])
            {
                WriteInt(item);
            }
        }

        public void ReadIntArray(int[] value)
        {
            var length = ReadInt();
            if (length != value.Length)
            {
                throw new Throwable("bad array lengths");
            }

            for (var i = 0; i < length; i++)
            {
                value[i] = ReadInt();
            }
        }

        private Type _parcelableType;

        /// <summary>
        /// Writes a parcelable into a new parcel, as across processes.
        /// </summary>
        internal static Parcel Marshal(IParcelable parcelable)
        {
            if (parcelable == null)
            {
                return null;
            }

            var parcel = new Parcel { _parcelableType = parcelable.GetType() };
            parcelable.WriteToParcel(parcel, ParcelableWriteFlags.None);
            return parcel;
        }

        /// <summary>
        /// Builds a new instance from the parcel through the type's CREATOR.
        /// </summary>
        internal IParcelable Unmarshal()
        {
            var creatorMethod = _parcelableType
                .GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static)
                .FirstOrDefault(m => m.GetCustomAttribute<ExportFieldAttribute>()?.Name == "CREATOR");
            if (creatorMethod == null)
            {
                throw new Throwable($"Parcelable protocol requires a CREATOR on {_parcelableType.FullName}");
            }

            _position = 0;
            var creator = (IParcelableCreator) creatorMethod.Invoke(null, null);
            return (IParcelable) creator.CreateFromParcel(this);
        }
    }

    public class Bundle : Java.Lang.Object
    {
        internal readonly Dictionary<string, object> Values = new Dictionary<string, object>();

        public void PutInt(string key, int value) => Values[key] = value;

        public void PutString(string key, string value) => Values[key] = value;

        /// <summary>
        /// Android keeps the object itself in an unparcelled bundle and returns that same instance;
        /// here it is parcelled at once, so GetParcelable builds a new instance through CREATOR on
        /// each call.
        /// </summary>
        public void PutParcelable(string key, IParcelable value) => Values[key] = Parcel.Marshal(value);

        public IParcelable GetParcelable(string key) =>
            Values.TryGetValue(key, out var value) ? (value as Parcel)?.Unmarshal() : null;

        public override string ToString() =>
            "{" + string.Join(", ", Values.Select(v => $"{v.Key}={v.Value}")) + "}";
    }
}

namespace Android.Net
{
    public sealed class Uri : Java.Lang.Object
    {
        private readonly string _value;

        private Uri(string value)
        {
            _value = value;
        }

        /// <summary>
        /// Android's Uri.parse throws on null; this stub keeps a null string, and Scheme then gives
        /// null.
        /// </summary>
        public static Uri Parse(string uriString) => new Uri(uriString);

        public string Scheme
        {
            get
            {
                var colon = _value?.IndexOf(':') ?? -1;
                return colon > 0 ? _value.Substring(0, colon) : null;
            }
        }

        public override string ToString() => _value;
    }
}

namespace Android.Util
{
    public interface IAttributeSet
    {
        int AttributeCount { get; }
        string GetAttributeName(int index);
        string GetAttributeValue(int index);
    }

    public enum ComplexUnitType
    {
        Px = 0,
        Dip = 1,
        Sp = 2
    }

    public class TypedValue : Java.Lang.Object
    {
        public int ResourceId { get; set; }
        public int Data { get; set; }
        public string String { get; set; }
    }

    /// <summary>
    /// Log lines go to stderr in logcat's "level/tag: message" form.
    /// </summary>
    public static class Log
    {
        public static int Debug(string tag, string msg) => Write("D", tag, msg);

        public static int Info(string tag, string msg) => Write("I", tag, msg);

        public static int Error(string tag, string msg) => Write("E", tag, msg);

        public static int Error(string tag, Throwable tr, string msg) =>
            Write("E", tag, $"{msg}{Environment.NewLine}{tr?.InnerException ?? tr}");

        internal static int Write(string level, string tag, string msg)
        {
            Console.Error.WriteLine($"{level}/{tag}: {msg}");
            // Android returns the number of bytes written; this stub always returns 0.
            return 0;
        }
    }
}

namespace Android.Graphics
{
    public struct Color
    {
        private readonly int _argb;

        public Color(int argb)
        {
            _argb = argb;
        }

        public static Color Black => new Color(unchecked((int) 0xFF000000));

        public int ToArgb() => _argb;

        public static implicit operator int(Color color) => color._argb;

        public override string ToString() => $"#{_argb:X8}";
    }

    public class Rect : Java.Lang.Object
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;

        public Rect()
        {
        }

        public Rect(int left, int top, int right, int bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }
    }

    public class Typeface : Java.Lang.Object
    {
    }
}

namespace Android.Graphics.Drawables
{
    /// <summary>
    /// A placeholder for art: it knows the resource it came from and its tint.
    /// </summary>
    public class Drawable : Java.Lang.Object
    {
        internal Drawable(string name)
        {
            Name = name;
        }

        internal string Name { get; }

        internal int? Tint { get; set; }

        /// <summary>
        /// A fixed width, where Android's depends on the image, or is -1 for a drawable with no
        /// size.
        /// </summary>
        public int IntrinsicWidth => 72;

        public override string ToString() => Name;
    }
}

namespace Android.Text
{
    public class SpannableString : Java.Lang.Object, ICharSequence
    {
        private readonly string _text;
        internal readonly List<Tuple<Java.Lang.Object, int, int>> Spans = new List<Tuple<Java.Lang.Object, int, int>>();

        public SpannableString(string source)
        {
            _text = source ?? string.Empty;
        }

        public void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags)
        {
            // Android throws IndexOutOfBoundsException, with separate messages for a negative
            // start or an end before the start; this stub uses IndexOutOfRangeException.
            if (start < 0 || end > _text.Length || start > end)
            {
                throw new IndexOutOfRangeException($"setSpan ({start} ... {end}) ends beyond length {_text.Length}");
            }

            Spans.Add(Tuple.Create(what, start, end));
        }

        public override string ToString() => _text;

        public IEnumerator<char> GetEnumerator() => _text.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public enum SpanTypes
    {
        ExclusiveExclusive = 33
    }

    public class AfterTextChangedEventArgs : EventArgs
    {
        public AfterTextChangedEventArgs(ICharSequence editable)
        {
            Editable = editable;
        }

        public ICharSequence Editable { get; }
    }
}

namespace Android.Text.Style
{
    public class ScaleXSpan : Java.Lang.Object
    {
        public ScaleXSpan(float proportion)
        {
            ScaleX = proportion;
        }

        public float ScaleX { get; }
    }
}
