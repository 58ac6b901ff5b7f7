/*
 * Builds and binds one theme swatch. CreateInstance makes a fixed-size ImageView for the holder to
 * wrap. Configure paints the option's background, shows the tinted selection image only when the
 * option is selected, and stores the option's id for the adapter's click handler.
 */
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using ShrimpleSearch.Models;
using ShrimpleSearch.Common.Extensions;

namespace ShrimpleSearch.Settings.Adapters.ViewHolders
{
    public class ThemeOptionViewHolder : RecyclerView.ViewHolder
    {
        public int ThemeResourceId { get; private set; }

        public ThemeOptionViewHolder(System.IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }
        private ThemeOptionViewHolder(View itemView) : base(itemView) { }

        public static ThemeOptionViewHolder CreateInstance(View parent)
        {
            var context = parent.Context;

            // The size is in pixels, because ViewGroup.LayoutParams takes raw pixel values.
            var layoutParams = new ViewGroup.LayoutParams(100, 100);

            var itemView = new ImageView(context)
            {
                LayoutParameters = layoutParams,
            };

            itemView.SetScaleType(ImageView.ScaleType.Center);
            return new ThemeOptionViewHolder(itemView);
        }

        public void Configure(ThemeOption themeOption, bool isSelected)
        {
            ThemeResourceId = themeOption.ThemeResourceId;

            ItemView.Background = ItemView.Context.GetDrawable(themeOption.BackgroundResourceId);

            // The cast relies on CreateInstance building the item view as an ImageView.
            var itemView = (ImageView)ItemView;

            if (isSelected)
            {
                itemView.SetImageResource(themeOption.SelectedDrawableResourceId);
                itemView.SetDrawableTintToResource(themeOption.SelectedDrawableTint);
            }
            else
            {
                // Holders are recycled, so the selection image is cleared explicitly; otherwise a
                // row that was once selected would keep its mark.
                itemView.SetImageDrawable(null);
            }
        }
    }
}
