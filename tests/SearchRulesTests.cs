/*
 * Unit tests for the search screen's building blocks, each exercised directly through the app's
 * classes. Results are built from short magnet suffixes and compared as sorted suffix arrays, so
 * the order the code under test returns never affects an assertion. The nested fakes replace the
 * indexer service, settings repository, menu item, store and log, and count calls so a test can
 * assert how often a dependency was reached. Only the letter-spacing tests open an AppSession,
 * which gives them an application context to build views with.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Akavache;
using Android.OS;
using Android.Views;
using Plugin.InAppBilling.Abstractions;
using ShrimpleSearch.Caches;
using ShrimpleSearch.Common.Components;
using ShrimpleSearch.Common.Extensions;
using ShrimpleSearch.Common.Filters;
using ShrimpleSearch.Models;
using ShrimpleSearch.Repositories.Contracts;
using ShrimpleSearch.Search.Helpers;
using ShrimpleSearch.Search.Parcelables;
using ShrimpleSearch.Services;
using Sweater.Core.Constants;
using Sweater.Core.Models;
using Sweater.Core.Services.Contracts;
using Xunit;

namespace ShrimpleSearch.Tests
{
    /// <summary>
    /// The rules the search screen rests on, through the app's own classes.
    /// </summary>
    public class SearchRulesTests
    {
        /// <summary>
        /// Result equality goes by magnet link, so two Results with the same suffix count as one
        /// torrent even when name or seeders differ; name defaults to the suffix.
        /// </summary>
        private static TorrentQueryResult Result(string magnet, int seeders = 1, string name = null) =>
            new TorrentQueryResult { MagnetUri = "magnet:?xt=" + magnet, Name = name ?? magnet, Seeders = seeders };

        /// <summary>
        /// Substring(11) drops the 11-character "magnet:?xt=" prefix that Result adds, so
        /// "magnet:?xt=b" becomes "b"; sorting afterwards makes the comparison order-free.
        /// </summary>
        private static string[] Magnets(IEnumerable<TorrentQueryResult> results) =>
            results.Select(r => r.MagnetUri.Substring(11)).OrderBy(m => m).ToArray();

        [Fact]
        public void QueryCache_MergesByMagnetKeepsNewestFirstAndKeysByCase()
        {
            var cache = new QueryCache();
            cache.AddQueryResults("foo", new[] { Result("a"), Result("b") });
            // The pauses give each add a distinct time, so the newest-first order of QueryStrings
            // cannot tie.
            Thread.Sleep(2);
            cache.AddQueryResults("Foo", new[] { Result("c") });
            Thread.Sleep(2);
            // "b again" shares b's magnet, so it merges into the existing entry and the list stays
            // at three rather than four.
            var merged = cache.AddQueryResults("foo", new[] { Result("b", name: "b again"), Result("d") });

            Assert.Equal(new[] { "a", "b", "d" }, Magnets(merged));
            Assert.Equal(new[] { "a", "b", "d" }, Magnets(cache.GetItemsForQueryString("foo")));
            Assert.Equal(new[] { "c" }, Magnets(cache.GetItemsForQueryString("Foo")));
            // "foo" was written last and comes first; "Foo" stays a separate key because query
            // strings are matched by case.
            Assert.Equal(new[] { "foo", "Foo" }, cache.QueryStrings);
        }

        [Theory]
        [InlineData(30, false, 1, "a b")]   // hit: the indexers are not asked again
        [InlineData(30, true, 2, "a b c")]  // refresh: asked again, merged into the cached entry
        [InlineData(0, false, 2, "b c")]    // expired at once: asked again, nothing left to merge
        public async Task CachedQuery_MissAsksIndexersThenHitRefreshOrExpiry(int timeoutMinutes, bool refresh,
            int expectedCalls, string expectedMagnets)
        {
            // The first query always misses the cache, so it must reach the fake exactly once
            // before the row-specific step.
            var indexers = new FakeIndexers(new[] { Result("a"), Result("b") });
            var service = NewQueryService(indexers, new FakeSettings { Settings = { CacheTimespanMinutes = timeoutMinutes } });
            var query = new Query { QueryString = "ubuntu" };

            Assert.Equal(new[] { "a", "b" }, Magnets(await service.Query(query)));
            Assert.Equal(1, indexers.Calls);

            // Swapping the fake's results lets each row tell cached (a, b), merged (a, b, c) and
            // fresh-only (b, c) answers apart.
            indexers.Results = new[] { Result("b"), Result("c") };
            var second = await service.Query(query, refresh);

            Assert.Equal(expectedCalls, indexers.Calls);
            Assert.Equal(expectedMagnets.Split(' '), Magnets(second));
        }

        [Fact]
        public async Task CachedQuery_TypeaheadCountsFollowHideNoSeederResults()
        {
            var settings = new FakeSettings { Settings = { CacheTimespanMinutes = 30 } };
            // b has zero seeders, so it is the one result the hide setting can remove.
            var service = NewQueryService(new FakeIndexers(new[] { Result("a", 5), Result("b", 0) }), settings);
            await service.Query(new Query { QueryString = "ubuntu" });

            Assert.Equal(2, (await service.GetTypeaheadItems()).Single().Count);
            // The flag is flipped after the query has run, so the second count shows the setting
            // is applied when typeahead items are read, not when results are stored.
            settings.Settings.HideNoSeederResults = true;
            Assert.Equal(1, (await service.GetTypeaheadItems()).Single().Count);
        }

        private static CachedIndexerQueryService NewQueryService(FakeIndexers indexers, FakeSettings settings)
        {
            // Every service shares one temp data folder, but each gets a new random application
            // name, which keeps cache entries from earlier tests away from the first-query miss
            // that the cache tests rely on.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Path.GetTempPath(), "shrimple-tests"));
            BlobCache.ApplicationName = Guid.NewGuid().ToString("N");
            return new CachedIndexerQueryService(indexers, new LocalMachineCache(), settings, "query_cache");
        }

        /// <summary>
        /// Crossing every SortField with every SortOrder means a new enum member adds round-trip
        /// rows without editing the test.
        /// </summary>
        public static IEnumerable<object[]> SortPairs =>
            from sortField in Enum.GetValues<SortField>()
            from sortOrder in Enum.GetValues<SortOrder>()
            select new object[] { sortField, sortOrder };

        [Theory]
        [MemberData(nameof(SortPairs))]
        public void SortMenu_ItemIdMapsBackToItsFieldAndOrder(SortField field, SortOrder order)
        {
            // The fake item carries only the id, so the mapping back must rest on the id alone.
            var item = new FakeMenuItem(SortMenuHelper.GetMenuItemId(field, order));

            Assert.Equal(Tuple.Create(field, order), SortMenuHelper.GetSortOrderingBySortMenuItem(item));
        }

        [Fact]
        public void SortMenu_RejectsUnknownItemsAndOrders()
        {
            // menu_settings is a real menu item that is not a sort item, and 0 is no item; both
            // must map to null.
            Assert.Null(SortMenuHelper.GetSortOrderingBySortMenuItem(new FakeMenuItem(Resource.Id.menu_settings)));
            Assert.Null(SortMenuHelper.GetSortOrderingBySortMenuItem(new FakeMenuItem(0)));
            // Casting 7 gives a SortOrder outside the declared members, which the id lookup must
            // reject with ArgumentOutOfRangeException.
            Assert.Throws<ArgumentOutOfRangeException>(() => SortMenuHelper.GetMenuItemId(SortField.Title, (SortOrder) 7));
        }

        [Fact]
        public void StateParcelable_RoundTripsThroughABundle()
        {
            var state = new SearchActivityStateParcelable
            {
                Query = "ubuntu server",
                ThemeWasChanged = true,
                SortField = SortField.Indexer,
                SortOrder = SortOrder.Descending
            };
            var bundle = new Bundle();
            bundle.PutParcelable("state", state);

            var restored = (SearchActivityStateParcelable) bundle.GetParcelable("state");

            // Requiring a different object makes the check cover the parcel's write and read
            // rather than a stored reference.
            Assert.NotSame(state, restored);
            Assert.Equal(("ubuntu server", true, SortField.Indexer, SortOrder.Descending),
                (restored.Query, restored.ThemeWasChanged, restored.SortField, restored.SortOrder));
        }

        /// <summary>
        /// Matches are ordered by edit distance from the constraint: for "ubu", ubuntu is 3 edits,
        /// kubuntu 4 and ubuntu server 10; "ba" is dropped for "ab" because no b follows its a.
        /// </summary>
        [Theory]
        [InlineData("ubuntu server|debian|ubuntu|kubuntu", "ubu", "ubuntu|kubuntu|ubuntu server")]
        [InlineData("abx|aby|ab|ba", "ab", "ab|abx|aby")]  // ties keep list order
        [InlineData("ubuntu|debian", "zzz", null)]
        [InlineData("ubuntu|debian", null, null)]
        public void FuzzyFilter_KeepsMatchesClosestFirstOrInvalidates(string items, string constraint, string expected)
        {
            IList<string> published = null;
            var invalidated = false;
            // The two callbacks are exclusive: a filter with no matches, or a null constraint,
            // must invalidate and publish nothing.
            var filter = new ExposedFilter(items.Split('|'), () => invalidated = true, list => published = list);

            // Runs filtering and publishing back to back, in the order the widget would.
            filter.Run(constraint);

            Assert.Equal(expected == null, invalidated);
            Assert.Equal(expected?.Split('|'), published);
        }

        /// <summary>
        /// In "Ubuntu Server", "uSrv" matches with case ignored as u, S, r, v; "nbu" fails because
        /// no b follows the n.
        /// </summary>
        [Theory]
        [InlineData("Ubuntu", "ubu", true, true)]
        [InlineData("Ubuntu", "ubu", false, false)]
        [InlineData("Ubuntu Server", "uSrv", true, true)]
        [InlineData("Ubuntu", "nbu", true, false)]   // characters must come in order
        [InlineData("axb", "a.b", true, false)]      // regex characters are literal
        [InlineData("c++ guide", "c++", true, true)]
        [InlineData("anything", "", true, true)]
        public void FuzzyMatch_FindsOrderedCharactersWithGaps(string text, string query, bool ignoreCase, bool expected)
        {
            // Case is ignored unless asked otherwise.
            Assert.Equal(expected, ignoreCase ? text.IsFuzzyMatch(t => t, query) : text.IsFuzzyMatch(t => t, query, false));
            // GetFuzzyMatches takes ignoreCase explicitly, so both entry points must agree on
            // every row.
            Assert.Equal(expected, new[] { text }.GetFuzzyMatches(query, ignoreCase).Any());
        }

        /// <summary>
        /// kitten to sitting is two substitutions and one insertion; flaw to lawn is one deletion
        /// and one insertion; an empty side costs the other's length.
        /// </summary>
        [Theory]
        [InlineData("kitten", "sitting", 3)]
        [InlineData("flaw", "lawn", 2)]
        [InlineData("", "abc", 3)]
        [InlineData("abc", "", 3)]
        [InlineData("", "", 0)]
        public void LevenshteinDistance_CountsEdits(string a, string b, int expected)
        {
            Assert.Equal(expected, a.LevenshteinDistance(b));
        }

        /// <summary>
        /// The second row shows that a newline gets no zero-width space after it, while the
        /// characters on both sides do.
        /// </summary>
        [Theory]
        [InlineData("ab", "a\u200Bb\u200B")]
        [InlineData("a\nb", "a\u200B\nb\u200B")]
        public void AddZeroWidthSpaces_FollowsEveryCharacterButNewlines(string text, string expected)
        {
            Assert.Equal(expected, text.AddZeroWidthSpaces());
        }

        /// <summary>
        /// Ages are measured back from DateTime.Now at call time, with days given as multiples of
        /// 1440 minutes; a time in the future (-60) still reads "just now".
        /// </summary>
        [Theory]
        [InlineData(0.2, "just now")]
        [InlineData(-60, "just now")]
        [InlineData(1.5, "a minute ago")]
        [InlineData(2.5, "2 minutes ago")]
        [InlineData(90, "an hour ago")]
        [InlineData(190, "3 hours ago")]
        [InlineData(1.5 * 1440, "yesterday")]
        [InlineData(3.5 * 1440, "3 days ago")]
        [InlineData(7.5 * 1440, "a week ago")]
        [InlineData(15 * 1440, "2 weeks ago")]
        [InlineData(45 * 1440, "one month ago")]
        [InlineData(100 * 1440, "3 months ago")]
        [InlineData(400 * 1440, "one year ago")]
        [InlineData(800 * 1440, "2 years ago")]
        public void HumanizedTimespan_NamesTheAge(double minutesAgo, string expected)
        {
            Assert.Equal(expected, DateTime.Now.AddMinutes(-minutesAgo).ToHumanizedTimespan());
        }

        [Fact]
        public void ShortDate_OfNoDateIsUnknown()
        {
            Assert.Equal("Unknown", ((DateTime?) null).ToShortDateString());
        }

        [Fact]
        public void LetterSpacing_ShowsSpacedTextButGivesBackThePlainText()
        {
            using (new AppSession())
            {
                // The session started the app, which gives Application.Context something to return
                // for building the view.
                var view = new LetterSpacingTextView(Android.App.Application.Context) { Spacing = 4 };
                view.Text = "OPEN";

                Assert.Equal("OPEN", view.Text);
                // Spacing 4 puts a no-break space between letters in the displayed text, while
                // Text keeps returning the plain string.
                Assert.Equal("O\u00A0P\u00A0E\u00A0N", view.TextFormatted.ToString());

                view.Spacing = 0;
                Assert.Equal("OPEN", view.TextFormatted.ToString());
                Assert.Equal("OPEN", view.Text);

                view.Spacing = 4;
                view.Text = "ab\ncd";
                // In "a b \n c d" the spacers sit at 1, 3 and 6: one follows b before the newline,
                // none follows the newline or the last letter.
                Assert.Equal(new[] { 1, 3, 6 }, ScaledIndexes(view.TextFormatted));
            }
        }

        [Fact]
        public void LetterSpacingButton_ScalesOnlySpacersAcrossLinesAndTakesNoText()
        {
            using (new AppSession())
            {
                var button = new LetterSpacingButton(Android.App.Application.Context) { Spacing = 4 };

                button.Text = "ab\ncd";
                Assert.Equal("a\u00A0b\u00A0\nc\u00A0d", button.TextFormatted.ToString());
                Assert.Equal(new[] { 1, 3, 6 }, ScaledIndexes(button.TextFormatted));

                button.Text = null;
                // Setting null text must read back as an empty string, not null.
                Assert.Equal(string.Empty, button.Text);
            }
        }

        private static IEnumerable<int> ScaledIndexes(Java.Lang.ICharSequence text) =>
            ((Android.Text.SpannableString) text).Spans.Select(span => span.Item2);

        [Theory]
        [InlineData(false, "remove_ads", false)]  // not connected
        [InlineData(true, "remove_ads", true)]    // owned
        [InlineData(true, "other", false)]
        [InlineData(true, null, false)]           // the store fails
        public async Task Billing_HasPurchasedOnlyWhenTheStoreListsTheProduct(bool connected, string owned, bool expected)
        {
            var store = new FakeStore { Connected = connected, Owned = owned };

            Assert.Equal(expected, await NewBilling(store).HasPurchasedRemoveAdsProduct());
            // One disconnect is required in every row, including a failed connect and a store that
            // throws.
            Assert.Equal(1, store.Disconnects);
        }

        [Theory]
        [InlineData(false, PurchaseState.Purchased, false)]  // not connected
        [InlineData(true, PurchaseState.Purchased, true)]
        [InlineData(true, PurchaseState.PaymentPending, false)]
        public async Task Billing_PurchaseSucceedsOnlyWhenPurchased(bool connected, PurchaseState state, bool expected)
        {
            var store = new FakeStore { Connected = connected, State = state };

            // Only a Purchased state counts; PaymentPending returns false.
            Assert.Equal(expected, await NewBilling(store).PurchaseRemoveAdsProduct());
            Assert.Equal(1, store.Disconnects);
        }

        [Fact]
        public async Task Billing_DeclinedPurchaseIsRethrown()
        {
            var store = new FakeStore { Decline = true };

            // A declined purchase must reach the caller as the store's exception, and the store is
            // still disconnected once.
            await Assert.ThrowsAsync<InAppBillingPurchaseException>(() => NewBilling(store).PurchaseRemoveAdsProduct());
            Assert.Equal(1, store.Disconnects);
        }

        private static BillingService NewBilling(FakeStore store) => new BillingService(store, new NullLog());

        /// <summary>
        /// Each call is counted and returns a fresh list of the current Results, which a test can
        /// swap between calls.
        /// </summary>
        private sealed class FakeIndexers : IIndexerQueryService
        {
            public FakeIndexers(TorrentQueryResult[] results)
            {
                Results = results;
            }

            public TorrentQueryResult[] Results { get; set; }

            public int Calls { get; private set; }

            public Task<IList<TorrentQueryResult>> Query(Query query)
            {
                Calls++;
                return Task.FromResult<IList<TorrentQueryResult>>(Results.ToList());
            }
        }

        private sealed class FakeSettings : IUserSettingsRepository
        {
            /// <summary>
            /// One shared UserSettings instance is returned by every getter, so a test that changes
            /// it after building the service affects the next read; updates are discarded.
            /// </summary>
            public UserSettings Settings { get; } = new UserSettings();

            public Task<UserSettings> GetUserSettings() => Task.FromResult(Settings);

            public Task UpdateUserSettings(UserSettings userSettings) => Task.CompletedTask;

            public Task<UserSettings> GetDefaultUserSettings() => Task.FromResult(Settings);

            public Task<List<Indexer>> GetEnabledIndexers() => Task.FromResult(Settings.EnabledIndexers);
        }

        private sealed class FakeMenuItem : IMenuItem
        {
            public FakeMenuItem(int itemId)
            {
                ItemId = itemId;
            }

            public int ItemId { get; }

            public bool IsChecked { get; private set; }

            public Java.Lang.ICharSequence TitleFormatted => new Java.Lang.String(ItemId.ToString());

            /// <summary>
            /// Records the flag and returns the item itself for chaining.
            /// </summary>
            public IMenuItem SetChecked(bool @checked)
            {
                IsChecked = @checked;
                return this;
            }
        }

        /// <summary>
        /// Subclassing gives the tests access to PerformFiltering and PublishResults, with strings
        /// as their own display text.
        /// </summary>
        private sealed class ExposedFilter : FuzzyLevenshteinDistanceTextFilter<string>
        {
            public ExposedFilter(IList<string> items, Action onInvalidated, Action<IList<string>> onDatasetChanged)
                : base(items, s => s, onInvalidated, onDatasetChanged)
            {
            }

            public void Run(string constraint)
            {
                // A null constraint is passed on as null, not wrapped in a Java string, which is
                // what the null rows test.
                var text = constraint == null ? null : new Java.Lang.String(constraint);
                PublishResults(text, PerformFiltering(text));
            }
        }

        private sealed class FakeStore : IInAppBilling
        {
            public bool Connected { get; set; } = true;

            public string Owned { get; set; }

            public PurchaseState State { get; set; }

            public bool Decline { get; set; }

            public int Disconnects { get; private set; }

            public Task<bool> ConnectAsync() => Task.FromResult(Connected);

            public Task DisconnectAsync()
            {
                Disconnects++;
                return Task.CompletedTask;
            }

            public Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType) =>
                Owned == null
                    ? throw new InvalidOperationException("store down")
                    : Task.FromResult<IEnumerable<InAppBillingPurchase>>(new[] { new InAppBillingPurchase { ProductId = Owned } });

            public Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType, string payload) =>
                Decline
                    ? throw new InAppBillingPurchaseException(PurchaseError.PaymentInvalid)
                    : Task.FromResult(new InAppBillingPurchase { ProductId = productId, State = State });

            public Task<InAppBillingPurchase> ConsumePurchaseAsync(string productId, ItemType itemType, string payload) =>
                Task.FromResult<InAppBillingPurchase>(null);
        }

        /// <summary>
        /// Discards every message so billing tests produce no log output.
        /// </summary>
        private sealed class NullLog : ILogService<BillingService>
        {
            public void LogDebug(string message)
            {
            }

            public void LogError(string message, Exception exception = null)
            {
            }
        }
    }
}
