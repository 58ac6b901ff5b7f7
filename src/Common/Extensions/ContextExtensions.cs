/*
 * Thin helpers over an Android Context: copying text to the clipboard, hiding the soft keyboard,
 * and reading colors and resource ids from the current theme. The three snack helpers resolve
 * theme attributes into resource ids of the kind that CoordinatorLayoutExtensions.ShowSnack takes
 * for its background and text colors. The font helper reads an optional font from a styled
 * attribute array.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Support.V4.Content;
using Android.Support.V4.Content.Res;
using Android.Util;
using Android.Views.InputMethods;
using Java.Lang;
using String = Java.Lang.String;

namespace ShrimpleSearch.Common.Extensions
{
    public static class ContextExtensions
    {
        public static void CopyToClipboard(this Context context, string label, string text)
        {
            // The label is wrapped as a Java string because the ClipData constructor takes an
            // ICharSequence.
            var clipboardManager = context.GetSystemService(Context.ClipboardService) as ClipboardManager;
            // The clip declares plain text, so paste targets that check for it can take the item.
            clipboardManager.PrimaryClip = new ClipData((ICharSequence) new String(label), new string[]{ClipDescription.MimetypeTextPlain},
                new ClipData.Item(text));
        }

        public static void HideSoftKeyboard(this Context context, HideSoftInputFlags flags = 0)
        {
            // The keyboard is hidden only for Activity contexts, since the window token comes from
            // the activity's decor view; any other context does nothing.
            if (context is Activity activity
                && context.GetSystemService(Context.InputMethodService) is InputMethodManager inputMethodManager)
            {
                inputMethodManager.HideSoftInputFromWindow(activity.Window.DecorView.WindowToken, flags);
            }
        }
        
        /// <summary>
        /// Returns the id of the resource the attribute finally points to, because resolveRefs is
        /// true and chains of references are followed to the end.
        /// </summary>
        public static int GetThemeAttribute(this Context context, int resourceId)
        {
            var typedValue = new TypedValue();
            context.Theme.ResolveAttribute(resourceId, typedValue, true);

            return typedValue.ResourceId;
        }

        public static Color GetGraphicsColor(this Context context, int colorId)
        {
            return new Color(ContextCompat.GetColor(context, colorId));
        }

        /// <summary>
        /// Unlike GetThemeAttribute, this reads the raw Data of the resolved value as the ARGB
        /// color, so it suits attributes that resolve to a literal color.
        /// </summary>
        public static Color GetGraphicsColorFromAttribute(this Context context, int attributeId)
        {
            var typedValue = new TypedValue();
            context.Theme.ResolveAttribute(attributeId, typedValue, true);
            return new Color(typedValue.Data);
        }

        public static int GetThemeAttributeSnackSuccess(this Context context)
        {
            return context.GetThemeAttribute(Resource.Attribute.snackBarSuccess);
        }
        
        public static int GetThemeAttributeSnackError(this Context context)
        {
            return context.GetThemeAttribute(Resource.Attribute.snackBarError);
        }

        public static int GetThemeAttributeSnackTextColor(this Context context)
        {
            return context.GetThemeAttribute(Resource.Attribute.snackBarText);
        }

        /// <summary>
        /// A missing font attribute gives -1 and no typeface (null), so the default font is used.
        /// </summary>
        public static Typeface CompatGetTypeface(this Context context, TypedArray styleAttributes, int fontResourceId)
        {
            var fontId = styleAttributes.GetResourceId(fontResourceId, -1);
            return fontId == -1 ? null : ResourcesCompat.GetFont(context, fontId);
        }
    }
}
