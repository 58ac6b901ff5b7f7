/*
 * Formats dates for display: a short date with a fallback text for missing values, and a rough
 * "time ago" phrase for past times. The phrase comes from a ladder of thresholds, tested from the
 * shortest span to the longest.
 */
using System;

namespace ShrimpleSearch.Common.Extensions
{
    public static class DateTimeExtensions
    {
        public static string ToShortDateString(this DateTime? value)
        {
            // "d" is the short date pattern of the current culture.
            return value.HasValue ? value.Value.ToString("d") : "Unknown";
        }

        public static string ToHumanizedTimespan(this DateTime dateTime)
        {
            // Measured from local time, so dateTime is expected to be local as well.
            var span = DateTime.Now.Subtract(dateTime);
            var dayDiff = (int)span.TotalDays;
            var secDiff = (int)span.TotalSeconds;
            
            // Times in the future give a negative span and land here as "just now".
            if (dayDiff <= 0 && secDiff < 60)
            {
                return "just now";
            }

            if (dayDiff == 0 && secDiff < 120)
            {
                return "a minute ago";
            }

            if (dayDiff == 0 && secDiff < 3600)
            {
                // For example, 150 seconds gives 150 / 60 = 2.5, floored to "2 minutes ago".
                return $"{Math.Floor((double)secDiff / 60)} minutes ago";
            }

            if (dayDiff == 0 && secDiff < 7200)
            {
                return "an hour ago";
            }

            if (dayDiff == 0 && secDiff < 86400)
            {
                return $"{Math.Floor((double)secDiff / 3600)} hours ago";
            }

            if (dayDiff == 1)
            {
                return "yesterday";
            }

            if (dayDiff < 7)
            {
                return $"{dayDiff} days ago";
            }

            if (dayDiff == 7)
            {
                return "a week ago";
            }

            // Integer division, so 8 to 27 days give weeks: 20 days is 20 / 7 = 2, "2 weeks ago";
            // 28 days gives 4 and falls through to months.
            if (dayDiff / 7 < 4)
            {
                return $"{Math.Floor((double)dayDiff / 7)} weeks ago";
            }

            if (dayDiff < 365)
            {
                // 28 or 29 days give 0 months, and 30 to 59 days give 1, and both print "one month
                // ago" because only counts above 1 are plural.
                var monthCount = Convert.ToInt32(Math.Floor((double)span.Days / 30));

                return monthCount > 1 ? $"{monthCount} months ago" : "one month ago";
            }

            // For example, 400 days gives 400 / 365 = 1, floored, which prints "one year ago".
            var yearCount = Convert.ToInt32(Math.Floor((double)span.Days / 365));

            return yearCount > 1 ? $"{yearCount} years ago" : "one year ago";
        }
    }
}
