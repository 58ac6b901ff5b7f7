/*
 * Converts between a sort field and order pair and the id of a sort menu item, in both directions.
 * GetMenuItemId and GetSortOrderingBySortMenuItem are paired so that a pair turned into an id and
 * back comes out unchanged. For Size, Leechers and Seeders, Ascending pairs with the id ending in
 * _desc and Descending with the one ending in _asc. For Indexer and Title, the id suffix matches
 * the order. Changing either mapping without the other breaks that round trip.
 */
using System;
using Android.Views;
using Sweater.Core.Constants;

namespace ShrimpleSearch.Search.Helpers
{
    public static class SortMenuHelper
    {
        public static int GetMenuItemId(SortField sortField, SortOrder sortOrder)
        {
            // Rejects any order other than the two defined ones before the switch, so each ternary
            // below only has to choose between Ascending and Descending.
            if (sortOrder != SortOrder.Ascending && sortOrder != SortOrder.Descending)
                throw new ArgumentOutOfRangeException(nameof(sortOrder), sortOrder, null);

            switch (sortField)
            {
                // Example: (Size, Ascending) gives menu_sort_search_results_size_desc, which the
                // reverse lookup turns back into (Size, Ascending).
                case SortField.Size:
                    return sortOrder == SortOrder.Ascending
                        ? Resource.Id.menu_sort_search_results_size_desc
                        : Resource.Id.menu_sort_search_results_size_asc;
                case SortField.Leechers:
                    return sortOrder == SortOrder.Ascending
                        ? Resource.Id.menu_sort_search_results_leechers_desc
                        : Resource.Id.menu_sort_search_results_leechers_asc;
                case SortField.Seeders:
                    return sortOrder == SortOrder.Ascending
                        ? Resource.Id.menu_sort_search_results_seeders_desc
                        : Resource.Id.menu_sort_search_results_seeders_asc;
                case SortField.Indexer:
                    return sortOrder == SortOrder.Ascending
                        ? Resource.Id.menu_sort_search_results_indexer_asc
                        : Resource.Id.menu_sort_search_results_indexer_desc;
                case SortField.Title:
                    return sortOrder == SortOrder.Ascending
                        ? Resource.Id.menu_sort_search_results_title_asc
                        : Resource.Id.menu_sort_search_results_title_desc;
                // An unknown field throws rather than returning a default id.
                default:
                    throw new ArgumentOutOfRangeException(nameof(sortField), sortField, null);
            }
        }

        /// <summary>
        /// Matches the item id against all ten sort ids and returns the pair that GetMenuItemId
        /// maps to that id.
        /// </summary>
        public static Tuple<SortField, SortOrder> GetSortOrderingBySortMenuItem(IMenuItem sortMenuItem)
        {
            switch (sortMenuItem.ItemId)
            {
                case Resource.Id.menu_sort_search_results_title_asc:
                    return new Tuple<SortField, SortOrder>(SortField.Title, SortOrder.Ascending);
                case Resource.Id.menu_sort_search_results_title_desc:
                    return new Tuple<SortField, SortOrder>(SortField.Title, SortOrder.Descending);
                case Resource.Id.menu_sort_search_results_seeders_desc:
                    return new Tuple<SortField, SortOrder>(SortField.Seeders, SortOrder.Ascending);
                case Resource.Id.menu_sort_search_results_seeders_asc:
                    return new Tuple<SortField, SortOrder>(SortField.Seeders, SortOrder.Descending);
                case Resource.Id.menu_sort_search_results_leechers_desc:
                    return new Tuple<SortField, SortOrder>(SortField.Leechers, SortOrder.Ascending);
                case Resource.Id.menu_sort_search_results_leechers_asc:
                    return new Tuple<SortField, SortOrder>(SortField.Leechers, SortOrder.Descending);
                case Resource.Id.menu_sort_search_results_indexer_asc:
                    return new Tuple<SortField, SortOrder>(SortField.Indexer, SortOrder.Ascending);
                case Resource.Id.menu_sort_search_results_indexer_desc:
                    return new Tuple<SortField, SortOrder>(SortField.Indexer, SortOrder.Descending);
                case Resource.Id.menu_sort_search_results_size_desc:
                    return new Tuple<SortField, SortOrder>(SortField.Size, SortOrder.Ascending);
                case Resource.Id.menu_sort_search_results_size_asc:
                    return new Tuple<SortField, SortOrder>(SortField.Size, SortOrder.Descending);
                // Any other menu item yields null, so callers must check for null before using the
                // pair.
                default:
                    return null;
            }
        }
    }
}
