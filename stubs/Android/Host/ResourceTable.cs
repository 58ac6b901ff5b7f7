// Stand-in for the Android resource system: reads the app's Resources folder (copied next to the
// app assembly) and maps names to ids through the app's generated Resource class.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Android.Host
{
    internal static class ResourceTable
    {
        internal static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";

        private static readonly Dictionary<string, string> TypeNames = new Dictionary<string, string>
        {
            ["Animation"] = "anim", ["Attribute"] = "attr", ["Color"] = "color", ["Dimension"] = "dimen",
            ["Drawable"] = "drawable", ["Id"] = "id", ["Layout"] = "layout", ["Menu"] = "menu",
            ["Mipmap"] = "mipmap", ["String"] = "string", ["Style"] = "style"
        };

        private static readonly object Gate = new object();
        private static readonly ConcurrentDictionary<string, XDocument> Documents = new ConcurrentDictionary<string, XDocument>();
        private static Dictionary<string, int> _ids;
        private static Dictionary<int, string> _names;
        private static Dictionary<string, string> _values;
        private static Dictionary<string, XElement> _styles;

        internal static Assembly AppAssembly { get; private set; }

        internal static string ResourcesFolder => Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>
        /// Reads the app's Resource class; with no assembly given, finds the one that holds it.
        /// </summary>
        internal static void Load(Assembly appAssembly = null)
        {
            lock (Gate)
            {
                if (_ids != null && (appAssembly == null || appAssembly == AppAssembly))
                {
                    return;
                }

                appAssembly = appAssembly ?? AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => FindResourceClass(a) != null);
                var resourceClass = appAssembly == null ? null : FindResourceClass(appAssembly);
                var ids = new Dictionary<string, int>();
                var names = new Dictionary<int, string>();
                foreach (var nested in resourceClass?.GetNestedTypes() ?? new Type[0])
                {
                    if (!TypeNames.TryGetValue(nested.Name, out var type))
                    {
                        continue;
                    }

                    foreach (var field in nested.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.IsLiteral))
                    {
                        var id = (int) field.GetValue(null);
                        ids[$"{type}/{field.Name}"] = id;
                        names[id] = $"{type}/{field.Name}";
                    }
                }

                var values = new Dictionary<string, string>();
                var styles = new Dictionary<string, XElement>();
                // Only the unqualified values folder is read, so the locale, night mode or
                // screen-size variants that Android would pick are never used.
                var valuesFolder = Path.Combine(ResourcesFolder, "values");
                foreach (var file in Directory.Exists(valuesFolder) ? Directory.GetFiles(valuesFolder, "*.xml") : new string[0])
                {
                    foreach (var element in XDocument.Load(file).Root.Elements())
                    {
                        var name = (string) element.Attribute("name");
                        if (element.Name.LocalName == "style")
                        {
                            styles[Normalise(name)] = element;
                        }
                        else if (element.Name.LocalName != "declare-styleable" && element.Name.LocalName != "attr")
                        {
                            values[$"{element.Name.LocalName}/{name}"] = element.Value;
                        }
                    }
                }

                AppAssembly = appAssembly;
                _ids = ids;
                _names = names;
                _values = values;
                _styles = styles;
            }
        }

        private static Type FindResourceClass(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes().FirstOrDefault(t => t.Name == "Resource" && t.GetNestedType("Layout") != null);
            }
            catch (ReflectionTypeLoadException)
            {
                return null;
            }
        }

        private static string Normalise(string name) => name.Replace('.', '_');

        /// <summary>
        /// The id of "type/name", or 0.
        /// </summary>
        internal static int GetId(string type, string name)
        {
            Load();
            return _ids.TryGetValue($"{type}/{Normalise(name)}", out var id) ? id : 0;
        }

        /// <summary>
        /// "type/name" of an id, or null for ids the app does not declare.
        /// </summary>
        internal static string GetName(int id)
        {
            Load();
            return _names.TryGetValue(id, out var name) ? name : null;
        }

        internal static string GetEntryName(int id) => GetName(id)?.Split('/')[1];

        /// <summary>
        /// The id of a reference such as "@+id/x" or "@string/y", or 0 when it is no reference.
        /// </summary>
        internal static int GetReferenceId(string value)
        {
            if (value == null || !value.StartsWith("@"))
            {
                return 0;
            }

            var parts = value.TrimStart('@', '+').Split('/');
            return parts.Length == 2 ? GetId(parts[0], parts[1]) : 0;
        }

        /// <summary>
        /// Follows @string/ @color/ @dimen/ references down to their literal value.
        /// </summary>
        internal static string Resolve(string value)
        {
            Load();
            // A platform reference such as @android:color/... is not in the table and comes back
            // unchanged, where Android would resolve it.
            while (value != null && value.StartsWith("@") && !value.StartsWith("@+"))
            {
                var key = value.Substring(1);
                if (!_values.TryGetValue(key, out var resolved))
                {
                    return value;
                }

                value = resolved;
            }

            return value;
        }

        internal static string GetString(int id)
        {
            var name = GetName(id);
            if (name == null || !name.StartsWith("string/"))
            {
                throw new Content.Res.Resources.NotFoundException($"String resource ID #0x{id:x}");
            }

            return Resolve("@" + name);
        }

        internal static int ParseColor(string value)
        {
            value = Resolve(value).Trim().TrimStart('#');
            if (value.Length == 3 || value.Length == 4)
            {
                value = string.Concat(value.Select(c => new string(c, 2)));
            }

            var argb = uint.Parse(value, NumberStyles.HexNumber);
            return unchecked((int) (value.Length == 6 ? argb | 0xFF000000 : argb));
        }

        internal static int GetColor(int id) => ParseColor("@" + GetName(id));

        /// <summary>
        /// Pixels of a dimension such as "8dp", "14sp" or "2px", at a density of 1.
        /// </summary>
        internal static float ParseDimension(string value)
        {
            value = Resolve(value).Trim();
            // Only the leading number is kept, so units like in, mm and pt, which Android
            // converts, come out as that bare number.
            var number = new string(value.TakeWhile(c => char.IsDigit(c) || c == '.' || c == '-').ToArray());
            return float.Parse(number, CultureInfo.InvariantCulture);
        }

        internal static float GetDimension(int id) => ParseDimension("@" + GetName(id));

        /// <summary>
        /// The value a theme gives an attribute, following the style's parents.
        /// </summary>
        internal static string GetStyleItem(int styleId, string attributeName)
        {
            Load();
            var styleName = GetEntryName(styleId);
            while (styleName != null && _styles.TryGetValue(styleName, out var style))
            {
                var item = style.Elements("item").FirstOrDefault(i => ((string) i.Attribute("name"))?.Split(':').Last() == attributeName);
                if (item != null)
                {
                    return item.Value.Trim();
                }

                var parent = (string) style.Attribute("parent");
                // Android also takes a parent from a dotted style name that has no parent
                // attribute, and from platform or library themes; here the chain stops at any
                // style not in the app's values files.
                styleName = string.IsNullOrEmpty(parent) ? null : Normalise(parent.Replace("@style/", string.Empty));
            }

            return null;
        }

        internal static XDocument GetDocument(string folder, int id)
        {
            var name = GetEntryName(id) ?? throw new Content.Res.Resources.NotFoundException($"Resource ID #0x{id:x}");
            return Documents.GetOrAdd($"{folder}/{name}", key => XDocument.Load(Path.Combine(ResourcesFolder, key + ".xml")));
        }
    }
}
