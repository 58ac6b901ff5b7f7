/*
 * Adapts a list of items for an Android auto-complete dropdown. Each row shows the item's title
 * and a number, both taken from caller-supplied selectors. The fuzzy text filter keeps the source
 * list and hands each filtered result back through OnFilter, which swaps the displayed list and
 * refreshes the view. Count, the indexer and GetView all read that displayed list. Configure
 * replaces both the displayed list and the filter's list, so the two start from the same data.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using ShrimpleSearch.Caches;
using ShrimpleSearch.Common.Filters;
using ObjectFilter = ShrimpleSearch.Common.Filters.FuzzyLevenshteinDistanceTextFilter<object>;

namespace ShrimpleSearch.Search.Adapters
{
    public sealed class AutoCompleteTitleWithCountAdapter<T> : BaseAdapter<T>, IFilterable
    {
        /// <summary>
        /// Displayed list. Each filter result replaces it, so positions index into the filtered set
        /// rather than the list passed to the constructor.
        /// </summary>
        private IList<T>                         _items;

        private readonly Func<T, string>         _selectorTitle;
        private readonly Func<T, int>            _selectorCount;
        private readonly FuzzyLevenshteinDistanceTextFilter<T> _filter;

        public AutoCompleteTitleWithCountAdapter(IList<T> items, Func<T, string> selectorTitle, Func<T, int> selectorCount)
        {
            _items = items;
            _selectorTitle = selectorTitle;
            _selectorCount = selectorCount;
            // The filter gets the same list and title selector as the adapter, plus
            // NotifyDataSetInvalidated and OnFilter as its callbacks.
            _filter = new FuzzyLevenshteinDistanceTextFilter<T>(items, selectorTitle, NotifyDataSetInvalidated, OnFilter);
        }

        public override int Count => _items.Count;

        public override T this[int position] => _items[position];
        /// <summary>
        /// Ids equal positions, so an item's id changes whenever filtering moves it.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        public Filter Filter => _filter;

        public void Configure(IList<T> items)
        {
            _items = items;
            _filter.Configure(items);
            NotifyDataSetChanged();
        }

        public override global::Android.Views.View GetView(int position, global::Android.Views.View convertView,
                                                           ViewGroup parent)
        {
            // Reuses a recycled row when one is given. Otherwise it inflates a new row without
            // attaching it, because the list attaches the returned view itself.
            var view = convertView ?? LayoutInflater.From(parent.Context).Inflate(Resource.Layout.row_auto_complete_title_with_count, parent, false);
            var titleTextView = view.FindViewById<AppCompatTextView>(Resource.Id.auto_complete_title_with_count_title);
            var countTextView = view.FindViewById<AppCompatTextView>(Resource.Id.auto_complete_title_with_count_count);

            titleTextView.Text = _selectorTitle(_items[position]);
            countTextView.Text = _selectorCount(_items[position]).ToString();
            return view;
        }

        private void OnFilter(IList<T> filteredItems)
        {
            _items = filteredItems;
            NotifyDataSetChanged();
        }
    }
}
