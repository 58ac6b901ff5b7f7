// Stand-in for Android's LayoutInflater: builds views from the app's layout XML through their
// (Context, IAttributeSet) constructors.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Util;
using Android.Views;

namespace Android.Host
{
    /// <summary>
    /// The attributes of one XML element, by local name (android: and app: alike).
    /// </summary>
    internal sealed class XmlAttributes : IAttributeSet
    {
        private readonly List<XAttribute> _attributes;

        internal XmlAttributes(XElement element)
        {
            _attributes = element.Attributes().Where(a => !a.IsNamespaceDeclaration).ToList();
        }

        public int AttributeCount => _attributes.Count;

        public string GetAttributeName(int index) => _attributes[index].Name.LocalName;

        public string GetAttributeValue(int index) => _attributes[index].Value;

        internal static Dictionary<string, string> Of(IAttributeSet attrs)
        {
            var values = new Dictionary<string, string>();
            for (var i = 0; i < (attrs?.AttributeCount ?? 0); i++)
            {
                values[attrs.GetAttributeName(i)] = attrs.GetAttributeValue(i);
            }

            return values;
        }
    }

    internal static class Inflater
    {
        internal static View Inflate(Context context, int layoutId, ViewGroup root, bool attachToRoot)
        {
            var element = ResourceTable.GetDocument("layout", layoutId).Root;
            if (element.Name.LocalName == "merge")
            {
                if (root == null || !attachToRoot)
                {
                    // Android reports this with an InflateException; this stub throws
                    // InvalidOperationException here and wherever inflating a class fails.
                    throw new InvalidOperationException("<merge /> can be used only with a valid ViewGroup root and attachToRoot=true");
                }

                InflateChildren(context, element, root);
                return root;
            }

            var view = CreateView(context, element);
            InflateChildren(context, element, view as ViewGroup);
            view.FinishInflate();
            // With a root but attachToRoot false, Android still sets layout params from the root
            // on the view; this stub ignores the root then.
            if (root != null && attachToRoot)
            {
                root.AddView(view);
                return root;
            }

            return view;
        }

        private static void InflateChildren(Context context, XElement element, ViewGroup parent)
        {
            foreach (var childElement in element.Elements())
            {
                var child = CreateView(context, childElement);
                InflateChildren(context, childElement, child as ViewGroup);
                child.FinishInflate();
                parent.AddInflatedView(child, new XmlAttributes(childElement));
            }
        }

        private static View CreateView(Context context, XElement element)
        {
            // Tags Android handles itself, such as include and requestFocus, are looked up here as
            // classes and so fail to inflate.
            var type = FindType(element.Name.LocalName)
                       ?? throw new InvalidOperationException($"Error inflating class {element.Name.LocalName}");
            var constructor = type.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null,
                new[] { typeof(Context), typeof(IAttributeSet) }, null);
            try
            {
                return (View) constructor.Invoke(new object[] { context, new XmlAttributes(element) });
            }
            catch (TargetInvocationException e)
            {
                throw new InvalidOperationException($"Error inflating class {element.Name.LocalName}", e.InnerException);
            }
        }

        /// <summary>
        /// Short framework names, Java names of the support libraries, or full .NET names.
        /// </summary>
        internal static Type FindType(string name)
        {
            var candidates = name.Contains('.')
                ? new[] { name, string.Join(".", name.Split('.').Select(p => char.ToUpperInvariant(p[0]) + p.Substring(1))) }
                : new[] { "Android.Widget." + name, "Android.Views." + name };
            return candidates
                .SelectMany(candidate => AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(candidate)))
                .FirstOrDefault(t => t != null);
        }
    }
}
