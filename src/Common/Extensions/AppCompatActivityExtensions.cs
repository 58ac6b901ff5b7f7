/*
 * Installs a toolbar as an activity's support action bar and applies title, home-button and
 * up-indicator settings to it in one call.
 */
using Android.App;
using Android.Graphics;
using Android.Support.V4.Content;
using Android.Support.V4.Graphics.Drawable;
using Android.Support.V7.App;
using Android.Support.V7.Widget;

namespace ShrimpleSearch.Common.Extensions
{
    public static class AppCompatActivityExtensions
    {
        public static void ConfigureSupportActionBar(this AppCompatActivity activity, Toolbar toolbar,
            int? homeAsUpIndicatorResourceId = null, Color? homeAsUpIndicatorResourceTint = null, bool showTitleEnabled = false, bool homeAsUpEnabled = false,
            bool showHomeEnabled = false)
        {
            activity.SetSupportActionBar(toolbar);

            var actionBar = activity.SupportActionBar;

            actionBar.SetDisplayShowTitleEnabled(showTitleEnabled);

            // The up-arrow flag is applied only when the home button is shown, so homeAsUpEnabled
            // on its own leaves the action bar's current up setting as it is.
            if (showHomeEnabled)
            {
                actionBar.SetDisplayShowHomeEnabled(true);
                actionBar.SetDisplayHomeAsUpEnabled(homeAsUpEnabled);
            }
            
            // With no indicator resource the current indicator is kept, and any tint passed in is
            // ignored.
            if (!homeAsUpIndicatorResourceId.HasValue)
            {
                return;
            }

            var homeAsUpIndicatorResource = ContextCompat.GetDrawable(activity, homeAsUpIndicatorResourceId.Value);

            if (homeAsUpIndicatorResourceTint != null)
            {
                // The nullable Color is converted to the packed ARGB int that SetTint takes.
                DrawableCompat.SetTint(homeAsUpIndicatorResource, (int)homeAsUpIndicatorResourceTint);
            }

            actionBar.SetHomeAsUpIndicator(homeAsUpIndicatorResource);
        }
    }
}
