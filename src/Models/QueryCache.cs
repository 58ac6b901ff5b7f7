/*
 * Caches search results by query string, with one entry per query and a timestamp used to list
 * recent queries. Entries are looked up by an exact match on QueryString, and adding results to a
 * known query merges them into its existing set. QueryStrings lists the queries newest first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sweater.Core.Models;

namespace ShrimpleSearch.Models
{
    public sealed class QueryCache
    {
        public HashSet<QueryCacheEntry> CacheEntries { get; set; } = new HashSet<QueryCacheEntry>();

        /// <summary>
        /// Builds a new list on each read, so later cache changes do not alter a list already
        /// returned.
        /// </summary>
        public IEnumerable<string> QueryStrings => CacheEntries.OrderByDescending(e => e.LastUpdatedOn).Select(e => e.QueryString).ToList();

        public int Count => CacheEntries.Count;

        public IList<TorrentQueryResult> GetItemsForQueryString(string queryString)
        {
            var entry = GetEntryForQueryString(queryString);
            return entry?.TorrentQueryResults?.ToList() ?? new List<TorrentQueryResult>();
        }

        private QueryCacheEntry GetEntryForQueryString(string queryString)
        {
            // string.Equals is ordinal and case-sensitive, so "Foo" and "foo" are separate
            // entries.
            return CacheEntries.FirstOrDefault(e => e.QueryString.Equals(queryString));
        }

        public void SetLastUpdated(string queryString)
        {
            var entry = GetEntryForQueryString(queryString);

            if (entry == null)
            {
                return;
            }

            entry.LastUpdatedOn = DateTime.Now;
        }

        public IList<TorrentQueryResult> AddQueryResults(string queryString, IEnumerable<TorrentQueryResult> items)
        {
            var itemList = items?.ToList() ?? new List<TorrentQueryResult>();
            // A known query's entry is updated in place; adding it to the set again does nothing,
            // because entries are equal when their query strings are.
            var entry = GetEntryForQueryString(queryString) ?? new QueryCacheEntry();
            entry.QueryString = queryString;
            entry.LastUpdatedOn = DateTime.Now;
            // UnionWith drops results that TorrentQueryResult's equality treats as already
            // present, and the method returns every result gathered for the query, not only the
            // new ones.
            entry.TorrentQueryResults.UnionWith(itemList);
            CacheEntries.Add(entry);

            return entry.TorrentQueryResults.ToList();
        }

        public bool HasItemsForQueryString(string queryString)
        {
            var entry = GetEntryForQueryString(queryString);
            // A missing entry gives null, and null > 0 is false.
            return entry?.TorrentQueryResults?.Count > 0;
        }
    }
}
