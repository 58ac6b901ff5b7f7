/*
 * Holds one cached query: its text, when it was last touched, and its set of results. Equality and
 * the hash use only QueryString, so a HashSet keeps one entry per query whatever the timestamps or
 * results are.
 */
using System;
using System.Collections.Generic;
using Sweater.Core.Models;

namespace ShrimpleSearch.Models
{
    public sealed class QueryCacheEntry
    {
        public string QueryString { get; set; }

        public DateTime LastUpdatedOn { get; set; }

        public HashSet<TorrentQueryResult> TorrentQueryResults { get; set; } = new HashSet<TorrentQueryResult>();

        private bool Equals(QueryCacheEntry other)
        {
            return string.Equals(QueryString, other.QueryString);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            QueryCacheEntry queryCacheEntry;

            if ((queryCacheEntry = obj as QueryCacheEntry) != null)
            {
                return Equals(queryCacheEntry);
            }

            return false;
        }

        public override int GetHashCode()
        {
            // Two entries with null query strings are equal and both hash to 0; QueryString must
            // not change while the entry is in a set, or the set can no longer find it.
            return QueryString?.GetHashCode() ?? 0;
        }
    }
}
