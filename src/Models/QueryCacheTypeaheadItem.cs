/*
 * Pairs a query with a count, and ToString gives back the query so a list that shows items through
 * ToString displays it.
 */
namespace ShrimpleSearch.Models
{
    public sealed class QueryCacheTypeaheadItem
    {
        public string Query { get; set; }
        public int Count { get; set; }

        public override string ToString()
        {
            return Query;
        }
    }
}
