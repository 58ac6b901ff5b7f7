/*
 * Tints the image of an ImageView with a single color for every state, given either a color
 * resource id or a packed ARGB int.
 */
using Android.Content.Res;
using Android.Graphics;
using Android.Support.V4.Widget;
using Android.Widget;

namespace ShrimpleSearch.Common.Extensions
{
    public static class ImageViewExtensions
    {
        public static void SetDrawableTintToResource(this ImageView imageView, int tintColorResourceId)
        {
            var color = imageView.Context.GetGraphicsColor(tintColorResourceId);
            ImageViewCompat.SetImageTintList(imageView, ColorStateList.ValueOf(color));
        }
        
        public static void SetDrawableTintToColor(this ImageView imageView, int color)
        {
            ImageViewCompat.SetImageTintList(imageView, ColorStateList.ValueOf(new Color(color)));
        }
    }
}
