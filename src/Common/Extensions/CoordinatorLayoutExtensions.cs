/*
 * Shows a Snackbar on a coordinator layout with a caller-chosen background and text color. The
 * text color is a color resource resolved through the context, while the background id is applied
 * to the snackbar view as a resource.
 */
using Android.Support.Design.Widget;
using Android.Views;
using Android.Widget;
using static Android.Support.Design.Widget.Snackbar;
using Color = Android.Graphics.Color;

namespace ShrimpleSearch.Common.Extensions
{
    public static class CoordinatorLayoutExtensions
    {
        public static void ShowSnack(this CoordinatorLayout coordinatorLayout, string message, int backgroundColorId, int textColorId, int duration = Snackbar.LengthShort)
        {
            var snack = Make(coordinatorLayout, message, duration);

            var widget = snack.View;
            var snackView = (ViewGroup) widget;

            // snackbar_text is the message TextView inside the support design library's snackbar
            // layout.
            var text = widget.FindViewById<TextView>(Resource.Id.snackbar_text);
            var color = coordinatorLayout.Context.GetGraphicsColor(textColorId);

            widget.SetBackgroundResource(backgroundColorId);
            text.SetTextColor(color);
            
            // Clearing the first child's background and the text's background lets the background
            // resource set on the outer view show through.
            snackView.GetChildAt(0).Background = null;
            text.Background = null;
            
            snack.Show();
        }
    }
}
