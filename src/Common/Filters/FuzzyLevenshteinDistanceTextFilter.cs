/*
 * An Android Filter that keeps items whose selected text fuzzily matches the query and orders them
 * by Levenshtein distance to it. PerformFiltering passes back only indexes into the item list, and
 * PublishResults turns them into items again, so both steps read the same _items field. When
 * nothing matches, the invalidation callback runs; otherwise the dataset callback receives the
 * filtered list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Widget;
using ShrimpleSearch.Common.Extensions;
using Java.Lang;
using static System.Linq.Enumerable;

namespace ShrimpleSearch.Common.Filters
{
    public class FuzzyLevenshteinDistanceTextFilter<T> : Filter
    {
        private IList<T> _items;
        private readonly Func<T, string> _selector;
        private readonly Action _onInvalidated;
        private readonly Action<IList<T>> _onDatasetChanged;

        public FuzzyLevenshteinDistanceTextFilter(IList<T> items, Func<T, string> selector, Action onInvalidated,
            Action<IList<T>> onDatasetChanged)
        {
            // A null list becomes an empty array, so filtering finds no matches.
            _items = items ?? new T[0];
            _selector = selector;
            _onInvalidated = onInvalidated;
            _onDatasetChanged = onDatasetChanged;
        }

        protected override FilterResults PerformFiltering(ICharSequence constraint)
        {
            // A null constraint gives results with Count 0, which PublishResults treats as no
            // matches.
            if (constraint == null)
            {
                return new FilterResults();
            }

            var query = constraint.ToString();
            var matchIndexes = new List<int>();
            
            for (var i = 0; i < _items.Count; i++)
            {
                if (_items[i].IsFuzzyMatch(_selector, query))
                {
                    matchIndexes.Add(i);
                }
            }

            // OrderBy is stable, so items at the same distance keep their list order; for query
            // "cat", "cat" (distance 0) comes before "cart" (distance 1).
            matchIndexes = matchIndexes.OrderBy(index =>
            {
                var item = _selector(_items[index]);
                return item.LevenshteinDistance(query);
            }).ToList();
            
            return new FilterResults
            {
                Values = matchIndexes.ToArray(),
                Count = matchIndexes.Count
            };
        }

        protected override void PublishResults(ICharSequence constraint, FilterResults results)
        {
            if (results == null || results.Count == 0)
            {
                _onInvalidated();
                return;
            }

            // The indexes are resolved against the list _items holds at publish time, so calling
            // Configure between the two steps changes which items they select.
            var filteredItems = ((int[])results.Values)
                .ToList()
                .Select(i => _items[i])
                .ToArray();
            
            _onDatasetChanged(filteredItems);
        }

        /// <summary>
        /// Replaces the list that later filtering and publishing read.
        /// </summary>
        public void Configure(IList<T> items)
        {
            _items = items;
        }
    }
}
