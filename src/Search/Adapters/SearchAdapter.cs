/*
 * Feeds torrent search results to a RecyclerView, with a count header as the first row. Configure
 * puts a null placeholder at index 0 ahead of the results. GetItemViewType maps position 0 to the
 * header type, and OnCreateViewHolder builds the matching holder. OnBindViewHolder fills the
 * header with the number of real results, or fills a result row with callbacks bound to that
 * result.
 */
using System;
using System.Collections.Generic;
using Android.Support.V7.Widget;
using Android.Views;
using ShrimpleSearch.Search.Adapters.ViewHolders;
using Sweater.Core.Models;

namespace ShrimpleSearch.Search.Adapters
{
    public class SearchAdapter : RecyclerView.Adapter
    {
        private readonly Action<TorrentQueryResult> _onDownloadButtonClick;
        private readonly Action<TorrentQueryResult> _onCopyButtonClick;

        public override int ItemCount => _items.Count;

        private readonly List<TorrentQueryResult> _items = new List<TorrentQueryResult>();
        public SearchAdapter(Action<TorrentQueryResult> onDownloadButtonClick, Action<TorrentQueryResult> onCopyButtonClick)
        {
            _onDownloadButtonClick = onDownloadButtonClick;
            _onCopyButtonClick     = onCopyButtonClick;
        }

        private enum ViewType
        {
            TorrentCount  = 0,
            TorrentResultItem = 1
        }

        public void Configure(IEnumerable<TorrentQueryResult> items)
        {
            _items.Clear();
            // Placeholder for the header row; it is never bound as a result. With 3 results the
            // list holds 4 entries and the header shows 3. With none it holds 1 entry and shows 0.
            _items.Add(null);
            _items.AddRange(items);
            NotifyDataSetChanged();
        }

        public void Clear()
        {
            // Unlike Configure, this leaves no header, so ItemCount becomes 0 and nothing is
            // drawn.
            _items.Clear();
            NotifyDataSetChanged();
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // Each branch uses an as-cast with ?., so binding is skipped when the holder is not of
            // the expected type.
            if (position == 0)
            {
                (holder as QueryResultCountViewHolder)?.Configure(_items.Count - 1);
            }
            else
            {
                // Both lambdas capture this row's model, so each button reports the result it was
                // bound to.
                var model = _items[position];
                (holder as QueryResultViewHolder)?.Configure(model, () => _onDownloadButtonClick(model), () => _onCopyButtonClick(model));
            }
        }

        public override int GetItemViewType(int position)
        {
            return position == 0 ? (int)ViewType.TorrentCount : (int)ViewType.TorrentResultItem;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Any view type other than TorrentResultItem produces the count holder.
            return viewType == (int) ViewType.TorrentResultItem
                ? QueryResultViewHolder.CreateInstance(parent)
                : (RecyclerView.ViewHolder)QueryResultCountViewHolder.CreateInstance(parent);
        }
    }
}
