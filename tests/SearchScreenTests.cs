/*
 * User-level tests that drive the search screen through console commands on a fresh AppSession and
 * assert on the text dump of the screen. Regex helpers pull titles, seeder counts and menu check
 * marks out of that dump. Indexer traffic is checked with IndexerRequests, which counts "Querying
 * indexer" log lines and clears the log, so each call sees only the requests made since the
 * previous one. Screen state such as query, sort and history carries across commands within one
 * session, which several tests use to build up a sequence of searches.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Plugin.InAppBilling;
using Xunit;

namespace ShrimpleSearch.Tests
{
    /// <summary>
    /// The search screen's jobs, driven through the device console as a user drives them.
    /// </summary>
    public class SearchScreenTests
    {
        private const string Field = "autoCompleteTextViewSearch";
        /// <summary>
        /// The names describe the menu labels: the size_desc item is the one shown as "Size: small
        /// to large".
        /// </summary>
        private const string SortTitleAsc = "menu menu_sort_search_results_title_asc";
        private const string SortSizeSmallFirst = "menu menu_sort_search_results_size_desc";

        /// <summary>
        /// Lazily captures each title up to the next " |", so each match stops at the end of one
        /// field.
        /// </summary>
        private static string[] Titles(string screen) =>
            Regex.Matches(screen, @"tv_title: (.*?) \|").Select(m => m.Groups[1].Value).ToArray();

        /// <summary>
        /// Seeder counts may carry thousands separators; "2,107" parses to 2107 under the invariant
        /// culture.
        /// </summary>
        private static int[] Seeders(string screen) =>
            Regex.Matches(screen, @"tv_seeders: ([\d,]+)")
                .Select(m => int.Parse(m.Groups[1].Value, NumberStyles.AllowThousands, CultureInfo.InvariantCulture))
                .ToArray();

        /// <summary>
        /// Counts "[x]" markers; the sort menu is expected to show exactly one.
        /// </summary>
        private static int CheckMarks(string menu) => Regex.Matches(menu, @"\[x\]").Count;

        [Fact]
        public void Launch_ShowsEmptySearchWithCaptionDefaultSortBannerAndPurchaseButton()
        {
            using (var app = new AppSession())
            {
                var screen = app.Run("menu");

                Assert.Contains($"{Field}: \"\"", screen);
                Assert.Contains("captionImageViewSearchActivity: [ic_caption_search] | Find a torrent", screen);
                Assert.Contains("[x] menu_sort_search_results_seeders_asc: Seeders: high to low", screen);
                Assert.Equal(1, CheckMarks(screen));
                Assert.Contains("menu_settings: Settings", screen);
                Assert.Contains("frameLayoutBannerContainer: banner: ad", screen);
                Assert.Contains("fabPurchase: (button)", screen);

                // Leaving for settings and coming back twice must not add banners; the next line
                // checks the live container still holds one child.
                app.Run("menu menu_settings", "back", "menu menu_settings", "back");
                Assert.Equal(1, Android.Host.Device.Top.FindViewById<Android.Widget.FrameLayout>(
                    Resource.Id.frameLayoutBannerContainer).ChildCount);
            }
        }

        [Fact]
        public void Search_ListsEnabledIndexersResultsBySeedersAndRepeatComesFromCache()
        {
            using (var app = new AppSession())
            {
                // A keyboard action other than search, with no key event, is left to the system.
                var screen = app.Run($"type {Field} ubuntu", $"key {Field} done");
                // A search only starts from the search key, so neither the unhandled key nor the
                // typing asked any indexer.
                Assert.Contains("error: the key was not handled", screen);
                Assert.Equal(0, app.IndexerRequests());

                screen = app.Search("ubuntu");

                // Four requests, one per indexer enabled by default; two of the six indexer types
                // are off.
                Assert.Equal(4, app.IndexerRequests());
                Assert.Contains("1. tv_result_count: 6 search results", screen);
                // Rows come sorted by seeders, high to low, the default sort.
                Assert.Equal(new[] { 2107, 1523, 876, 64, 12, 0 }, Seeders(screen));
                // Rarbg and Zooqle, both off by default, hold these.
                Assert.DoesNotContain("Kubuntu", screen);
                Assert.DoesNotContain("Ubuntu 22.04.5", screen);
                Assert.DoesNotContain("Ubuntu MATE", screen);
                Assert.Contains("button_download: O P E N | button_copy: C O P Y", screen);

                // Repeating the same query gives the same rows and no indexer request, because the
                // answer comes from the cache.
                Assert.Equal(Titles(screen), Titles(app.Search("ubuntu")));
                Assert.Equal(0, app.IndexerRequests());
            }
        }

        [Fact]
        public void BlankQuery_DoesNothingFirstThenRerunsTheLastQuery()
        {
            using (var app = new AppSession())
            {
                // A blank query with nothing before it leaves the empty list and caption and asks
                // no indexer.
                var screen = app.Search("   ");
                Assert.Contains("recyclerViewSearch: (empty)", screen);
                Assert.Contains("Find a torrent", screen);
                Assert.Equal(0, app.IndexerRequests());

                app.Search("debian");
                // After a real search, a blank query runs the last query again and puts it back in
                // the field.
                screen = app.Search("   ");

                Assert.Contains($"{Field}: \"debian\"", screen);
                Assert.Contains("1. tv_result_count: 5 search results", screen);
            }
        }

        [Fact]
        public void NoMatches_ShowsNoResultsCaptionInPlaceOfTheList()
        {
            using (var app = new AppSession())
            {
                var screen = app.Search("nothingmatches");

                Assert.Contains("captionImageViewNoSearchResults: [ic_caption_no_results] | No results", screen);
                // The caption replaces the list rather than sitting above an empty one.
                Assert.DoesNotContain("recyclerViewSearch", screen);
            }
        }

        [Fact]
        public void History_ShowsNewestFirstFiltersFuzzilyAndPickRunsTheSearch()
        {
            using (var app = new AppSession())
            {
                app.Search("ubuntu");
                app.Search("debian");
                app.Search("ubuntu server");

                // Opening the dropdown on an empty field lists history newest first, each entry
                // with its result count.
                var screen = app.Run($"type {Field}", $"touch {Field} 10");
                Assert.Contains("dropdown:\n" +
                                "        1. auto_complete_title_with_count_title: ubuntu server | auto_complete_title_with_count_count: 2\n" +
                                "        2. auto_complete_title_with_count_title: debian | auto_complete_title_with_count_count: 5\n" +
                                "        3. auto_complete_title_with_count_title: ubuntu | auto_complete_title_with_count_count: 6\n",
                    screen.Replace("\r", string.Empty));

                screen = app.Run($"type {Field} ubu");
                // Typing "ubu" keeps only fuzzy matches, closest first, so ubuntu comes before
                // ubuntu server and debian drops out.
                Assert.Matches(@"1\. \S+: ubuntu \|.*\n.*2\. \S+: ubuntu server \|", screen);
                Assert.DoesNotContain("title: debian", screen);

                // Picking a history entry fills the field and runs that search.
                screen = app.Run("pick 1");
                Assert.Contains($"{Field}: \"ubuntu\"", screen);
                Assert.Contains("1. tv_result_count: 6 search results", screen);
            }
        }

        [Fact]
        public void Sort_ResortsByTheChosenItemAndMovesTheCheckMark()
        {
            using (var app = new AppSession())
            {
                app.Search("debian");

                var screen = app.Run(SortTitleAsc);
                // Title sort ignores case, so the expected order is built with OrdinalIgnoreCase.
                Assert.Equal(Titles(screen).OrderBy(t => t, System.StringComparer.OrdinalIgnoreCase), Titles(screen));
                Assert.Contains("checked menu_sort_search_results_title_asc", screen);

                screen = app.Run(SortSizeSmallFirst);
                // Size items list smallest first; the two equal 4.0 GB rows end with the Trixie
                // DVD, checked on the next line.
                Assert.Equal(new[] { "661.7 MB", "2.7 GB", "2.8 GB", "4.0 GB", "4.0 GB" },
                    Regex.Matches(screen, @"tv_size: (.*?) \|").Select(m => m.Groups[1].Value));
                Assert.Equal("Debian 13 Trixie DVD-1 amd64", Titles(screen).Last());

                screen = app.Run("menu");
                Assert.Contains("[x] menu_sort_search_results_size_desc: Size: small to large", screen);
                Assert.Equal(1, CheckMarks(screen));
            }
        }

        [Fact]
        public void SwipeRefresh_AsksTheIndexersAgainWithoutDoublingRows()
        {
            using (var app = new AppSession())
            {
                var before = Titles(app.Search("debian"));
                // Discards the search's own requests so the next count covers only the refresh.
                app.IndexerRequests();

                var screen = app.Run("refresh refreshLayoutSwipeSearchActivity");

                Assert.Equal(4, app.IndexerRequests());
                Assert.Contains("1. tv_result_count: 5 search results", screen);
                // The refresh asks all four indexers again, but the same five rows come back in
                // the same order, none added twice.
                Assert.Equal(before, Titles(screen));
            }
        }

        [Fact]
        public void ClearIcon_ShowsWithTextAndEmptiesTheField()
        {
            using (var app = new AppSession())
            {
                Assert.Contains($"{Field}: \"ubuntu\" [ic_clear_24dp]", app.Run($"type {Field} ubuntu"));

                // A touch at x offset 1050 on the field must land on the clear icon, which empties
                // the field and hides the icon.
                var screen = app.Run($"touch {Field} 1050");

                Assert.Contains($"{Field}: \"\"", screen);
                Assert.DoesNotContain("[ic_clear_24dp]", screen);
            }
        }

        [Fact]
        public void Copy_PutsThatRowsMagnetLinkOnTheClipboard()
        {
            using (var app = new AppSession())
            {
                app.Search("debian");

                var screen = app.Run("tap button_copy 2");

                // Confirms the second row is the Debian 12 DVD, so the clipboard link must be that
                // row's.
                Assert.Equal("Debian 12 DVD-1 amd64", Titles(screen)[1]);
                Assert.Contains("clipboard: magnet:?xt=urn:btih:64c7f8f0c3705e0085236a280de276e6752cd763&dn=Debian%2012%20DVD-1%20amd64", screen);
                Assert.Contains("snackbar: Magnet link copied", screen);
            }
        }

        [Fact]
        public void Open_SaysNoAppUntilOneIsInstalledThenOpensTheLink()
        {
            using (var app = new AppSession())
            {
                app.Search("debian");

                var screen = app.Run("tap button_download 1");
                Assert.Contains("snackbar: Unable to find an app to open magnet links", screen);
                Assert.DoesNotContain("opened:", screen);

                // Registering an app for magnet links lets the same tap open the link instead of
                // showing the snackbar.
                screen = app.Run("install magnet", "tap button_download 1");
                Assert.Contains("opened: magnet:?xt=urn:btih:506c795cb2c8ae4966974f8193c96f45a846a195&dn=Debian%2013%20Trixie%20DVD-1%20amd64", screen);
            }
        }

        [Fact]
        public void RemoveAds_FailedPurchaseReenablesButtonAndOwnedProductHidesAdsOnResume()
        {
            using (var app = new AppSession())
            {
                // The first purchase fails; the button must come back enabled.
                var screen = app.Run("tap fabPurchase");
                Assert.Contains("snackbar: Purchase failed", screen);
                Assert.Contains("fabPurchase: (button)", screen);
                Assert.DoesNotContain("[disabled]", screen);

                ((InAppBillingImplementation) CrossInAppBilling.Current).MarkProductOwned("remove_ads");
                // Going to settings and back makes the screen resume, where the now-owned product
                // removes the banner and the purchase button.
                screen = app.Run("menu menu_settings", "back");

                Assert.Contains("== SearchActivity", screen);
                Assert.DoesNotContain("banner:", screen);
                Assert.DoesNotContain("fabPurchase", screen);
            }
        }

        [Fact]
        public void Rotation_KeepsQuerySortAndResults()
        {
            using (var app = new AppSession())
            {
                // A theme change recreates the screen once, with its own "Settings saved".
                app.Run("menu menu_settings", "tap recyclerViewTheme 2", "back");
                // The theme change made before the search has already recreated the screen once,
                // so the rotation below is the only recreation left to check.
                app.Search("debian");
                var before = Titles(app.Run(SortTitleAsc));

                var screen = app.Run("rotate");

                // No snackbar after rotating: the "Settings saved" from the theme change is not
                // shown again.
                Assert.DoesNotContain("snackbar", screen);
                Assert.Contains($"{Field}: \"debian\"", screen);
                Assert.Contains("checked menu_sort_search_results_title_asc", screen);
                Assert.Equal(before, Titles(screen));
                Assert.Equal(1, CheckMarks(app.Run("menu")));
            }
        }

        [Fact]
        public void FailingQuery_ShowsUnexpectedErrorAndStopsTheSpinner()
        {
            using (var app = new AppSession())
            {
                var database = Path.Combine(app.DataFolder, "maneki", "blobs.db");
                File.Delete(database);
                // A directory in place of the blobs.db file makes the cache's database unusable,
                // so the search fails.
                Directory.CreateDirectory(database);

                var screen = app.Search("ubuntu");

                Assert.Contains("snackbar: Unexpected error, please try again", screen);
                // After the failure the error snackbar shows and the refresh spinner is no longer
                // running.
                Assert.DoesNotContain("(refreshing)", screen);
            }
        }
    }
}
