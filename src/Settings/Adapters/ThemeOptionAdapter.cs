/*
 * Backs a RecyclerView of theme swatches with single selection. Configure supplies the options and
 * the starting choice, OnCreateViewHolder builds each swatch and wires its click, and
 * OnBindViewHolder tells each holder whether its option's id equals SelectedThemeResourceId. A
 * click stores the clicked holder's id and redraws every row, so callers read the choice back from
 * SelectedThemeResourceId.
 */
using Android.Support.V7.Widget;
using Android.Views;
using ShrimpleSearch.Models;
using ShrimpleSearch.Settings.Adapters.ViewHolders;
using System.Collections.Generic;

namespace ShrimpleSearch.Settings.Adapters
{
    public class ThemeOptionAdapter : RecyclerView.Adapter
    {
        private int? _selectedThemeResourceId;

        /// <summary>
        /// Starts as an empty array, so ItemCount is 0 before Configure runs.
        /// </summary>
        private IList<ThemeOption> _items = new ThemeOption[0];

        public int? SelectedThemeResourceId
        {
            get => _selectedThemeResourceId;
            set
            {
                _selectedThemeResourceId = value;
                NotifyDataSetChanged();
            }
        }

        public void Configure(IList<ThemeOption> items, int? selectedThemeResourceId = null)
        {
            _items = items;

            SelectedThemeResourceId = selectedThemeResourceId;

            NotifyDataSetChanged();
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var viewHolder = (ThemeOptionViewHolder)holder;
            var themeOption = _items[position];

            // A null selection equals no option's id, so no row is marked.
            viewHolder.Configure(themeOption, themeOption.ThemeResourceId == SelectedThemeResourceId ? true : false);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var viewHolder = ThemeOptionViewHolder.CreateInstance(parent);

            viewHolder.ItemView.Click += (sender, args) =>
            {
                // The holder's id comes from its latest bind, so a recycled holder selects the
                // option it currently shows.
                SelectedThemeResourceId = viewHolder.ThemeResourceId;

                NotifyDataSetChanged();
            };

            return viewHolder;
        }

        public override int ItemCount => _items.Count;
    }
}
