// Stand-in for the indexer library (namespace Sweater.Core): sorting and size formatting of results.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Sweater.Core.Constants;
using Sweater.Core.Models;

namespace Sweater.Core.Extensions
{
    /// <summary>
    /// Sorting of query results and human-readable formatting of their sizes.
    /// </summary>
    public static class TorrentQueryResultExtensions
    {
        private const string SiPrefixes = "kMGTPE";
        private const string BinaryPrefixes = "KMGTPE";

        /// <summary>
        /// Stable sort by the given field and direction: results with equal keys keep their
        /// incoming order. Title compares Name ordinally, ignoring case.
        /// </summary>
        public static IList<TorrentQueryResult> SortTorrentQueryResults(this IEnumerable<TorrentQueryResult> results,
            SortField sortField, SortOrder sortOrder)
        {
            if (results == null)
            {
                throw new ArgumentNullException(nameof(results));
            }

            var descending = sortOrder == SortOrder.Descending;
            switch (sortField)
            {
                case SortField.Title:
                    return Sort(results, r => r.Name, StringComparer.OrdinalIgnoreCase, descending);
                case SortField.Seeders:
                    return Sort(results, r => r.Seeders, Comparer<int>.Default, descending);
                case SortField.Leechers:
                    return Sort(results, r => r.Leechers, Comparer<int>.Default, descending);
                case SortField.Size:
                    return Sort(results, r => r.Size, Comparer<long>.Default, descending);
                case SortField.Indexer:
                    return Sort(results, r => (int)r.Indexer, Comparer<int>.Default, descending);
                default:
                    throw new ArgumentOutOfRangeException(nameof(sortField), sortField, "Unknown sort field.");
            }
        }

        /// <summary>
        /// Formats a byte count with one decimal in the invariant culture, using units of 1000
        /// (kB, MB, ...) when si is true and 1024 (KiB, MiB, ...) otherwise. Counts below one unit,
        /// including negative ones, are shown as whole bytes, e.g. "999 B".
        /// </summary>
        public static string ToHumanReadableByteCount(this long bytes, bool si)
        {
            var unit = si ? 1000 : 1024;
            if (bytes < unit)
            {
                return string.Format(CultureInfo.InvariantCulture, "{0} B", bytes);
            }

            double value = bytes;
            var exponent = 0;
            while (value >= unit && exponent < SiPrefixes.Length)
            {
                value /= unit;
                exponent++;
            }

            // 999,960 bytes would otherwise print as "1000.0 kB".
            if (Math.Round(value, 1) >= unit && exponent < SiPrefixes.Length)
            {
                value /= unit;
                exponent++;
            }

            var prefix = si
                ? SiPrefixes[exponent - 1].ToString()
                : BinaryPrefixes[exponent - 1] + "i";
            return string.Format(CultureInfo.InvariantCulture, "{0:0.0} {1}B", value, prefix);
        }

        private static IList<TorrentQueryResult> Sort<TKey>(IEnumerable<TorrentQueryResult> results,
            Func<TorrentQueryResult, TKey> keySelector, IComparer<TKey> comparer, bool descending)
        {
            // Enumerable.OrderBy and OrderByDescending are both stable.
            var ordered = descending
                ? results.OrderByDescending(keySelector, comparer)
                : results.OrderBy(keySelector, comparer);
            return ordered.ToList();
        }
    }
}
