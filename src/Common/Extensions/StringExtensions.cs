/*
 * String helpers: inserting zero-width spaces, fuzzy subsequence matching through a generated
 * regex, and Levenshtein edit distance. The fuzzy filter combines the last two, keeping matches
 * and then ranking them by distance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace ShrimpleSearch.Common.Extensions
{
    public static class StringExtensions
    {
        public static string AddZeroWidthSpaces(this string value)
        {
            const string zeroWidthSpace = "\u200B";
            // "." does not match a newline, so every other character is followed by U+200B, which
            // lets text wrap between any two characters; "ab" becomes "a", U+200B, "b", U+200B.
            return Regex.Replace(value, ".", "$0" + zeroWidthSpace);
        }

        public static IEnumerable<string> GetFuzzyMatches(this IEnumerable<string> items, string query,
            bool isCaseInsensitive = true)
        {
            return items.Where(item => CreateFuzzyMatchRegex(query, isCaseInsensitive).IsMatch(item));
        }

        private static Regex CreateFuzzyMatchRegex(string query, bool isCaseInsensitive)
        {
            var options = isCaseInsensitive ? RegexOptions.IgnoreCase : RegexOptions.None;
            // Query "ab" gives the pattern ".*a+.*b+", which matches anywhere in the item as long
            // as the letters appear in that order with anything between them. Escaping keeps regex
            // symbols literal, and an empty query gives an empty pattern that matches every item.
            return new Regex(string.Join(string.Empty, query.ToCharArray().Select((c => $".*{Regex.Escape(c.ToString())}+"))), options);
        }

        public static bool IsFuzzyMatch<T>(this T item, Func<T, string> selector, string query,
            bool isCaseInsensitive = true)
        {
            return CreateFuzzyMatchRegex(query, isCaseInsensitive).IsMatch(selector(item));
        }

        /// <summary>
        /// matrix[i, j] holds the fewest single-character edits that turn the first i characters of
        /// a into the first j characters of b; for example, "cat" and "cut" give 1.
        /// </summary>
        public static int LevenshteinDistance(this string a, string b)
        {
            var lengthA = a.Length;
            var lengthB = b.Length;
            var matrix = new int[lengthA + 1, lengthB + 1];
            
            if (lengthA == 0)
            {
                return lengthB;
            }

            if (lengthB == 0)
            {
                return lengthA;
            }

            var i = 0;
            while (i <= lengthA)
            {
                // The value is stored before i is incremented, so row i starts at i, the cost of
                // deleting i characters.
                matrix[i, 0] = i++;
            }

            var j = 0;
            while (j <= lengthB)
            {
                matrix[0, j] = j++;
            }

            for (var aIndex = 1; aIndex <= lengthA; ++aIndex)
            {
                for (var bIndex = 1; bIndex <= lengthB; ++bIndex)
                {
                    var cost = (b[bIndex - 1] == a[aIndex - 1]) ? 0 : 1;
                    // Takes the cheapest of a deletion, an insertion, or a substitution (free when
                    // the characters are equal).
                    matrix[aIndex, bIndex] = Math.Min(
                        Math.Min(matrix[aIndex - 1, bIndex] + 1, matrix[aIndex, bIndex - 1] + 1),
                        matrix[aIndex - 1, bIndex - 1] + cost);
                }
            }

            return matrix[lengthA, lengthB];
        }
    }
}
