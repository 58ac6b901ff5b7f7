/*
 * Drives the whole app through an AppSession: commands such as menu, tap, toggle, type, touch,
 * rotate, up and back go in, and a text dump of the screen comes out for the asserts. Each test
 * opens settings, changes or leaves something, then checks the dump, the log or the count of
 * indexer requests. A bare IndexerRequests() call is made just before a search, so the count read
 * next covers that search only. The restart test hands the first session's DataFolder to a second
 * session.
 */
using System;
using System.Linq;
using Plugin.InAppBilling;
using Xunit;

namespace ShrimpleSearch.Tests
{
    /// <summary>
    /// The settings screen and app start, driven through the device console as a user does.
    /// </summary>
    public class SettingsScreenTests
    {
        private const string OpenSettings = "menu menu_settings";

        /// <summary>
        /// Returns the first dump line that contains the view id followed by a colon, so an assert
        /// can be limited to one view; First throws if the id is absent.
        /// </summary>
        private static string Line(string screen, string id) =>
            screen.Split(Environment.NewLine).First(line => line.Contains(id + ":"));

        [Fact]
        public void OpenSettings_ShowsSavedValues()
        {
            using (var app = new AppSession())
            {
                // One search first, so the cached query count reads 1.
                app.Search("debian");
                var screen = app.Run(OpenSettings);

                Assert.Contains("== SettingsActivity (AppThemeLight) ==", screen);
                // The line ends right after the marker, so item 1 is not the selected theme; item
                // 3 is.
                Assert.Contains("1. [thm_background_green]" + Environment.NewLine, screen);
                Assert.Contains("3. [thm_background_light + thm_selected]", screen);
                // The values a new session starts with: RARBG and Zooqle off, the four other
                // sources on, the seeder filter off and a timeout of 1440.
                foreach (var expected in new[]
                {
                    "The Pirate Bay | labeled_toggle_switch: on", "1337x | labeled_toggle_switch: on",
                    "RARBG | labeled_toggle_switch: off", "Zooqle | labeled_toggle_switch: off",
                    "Nyaa | labeled_toggle_switch: on", "LimeTorrents | labeled_toggle_switch: on",
                    "Hide results without seeders | labeled_toggle_switch: off",
                    "editTextCacheTimeout: \"1440\"", "textViewCachedQueriesCount: 1",
                    "linearLayoutRemoveAds:", "banner: ad ADMOB_SETTINGS_BANNER_UNIT_ID_PLACEHOLDER"
                })
                {
                    Assert.Contains(expected, screen);
                }
            }
        }

        [Fact]
        public void LeavingWithUp_SavesSourcesAndSeederFilter()
        {
            using (var app = new AppSession())
            {
                // Turns RARBG on and The Pirate Bay off, turns the seeder filter on, then leaves
                // with Up.
                app.Run(OpenSettings, "toggle settings_label_toggle_rarbg_indexer",
                    "toggle settings_label_toggle_thepiratebay_indexer", "toggle toggleNoSeeders", "up");
                app.IndexerRequests();

                var screen = app.Search("debian");

                // The next search asks Rarbg once and never asks The Pirate Bay.
                Assert.Equal(1, app.IndexerRequests("Rarbg"));
                Assert.Equal(0, app.IndexerRequests("ThePirateBay"));
                Assert.Contains("Debian 13 Trixie", screen);
                // No result row may show a seeder count of zero.
                Assert.DoesNotContain("tv_seeders: 0 ", screen);
            }
        }

        [Fact]
        public void LeavingWithNewTheme_RecreatesSearchScreenOnce()
        {
            using (var app = new AppSession())
            {
                app.Search("debian");

                // Picks theme item 1, the green background, then leaves with Back.
                var screen = app.Run(OpenSettings, "tap recyclerViewTheme 1", "back");

                // The search screen comes back in the green theme, keeping its query and results.
                Assert.Contains("== SearchActivity (AppThemeGreen) ==", screen);
                Assert.Contains("snackbar: Settings saved", screen);
                Assert.Contains("autoCompleteTextViewSearch: \"debian\"", screen);
                Assert.Contains("Debian 13 Trixie", screen);
                // A later rotation must not show the snackbar again, so the message appears once.
                Assert.DoesNotContain("snackbar:", app.Run("rotate"));
            }
        }

        [Theory]
        [InlineData("abc")]
        [InlineData("")]
        public void TimeoutNotANumber_IsSavedAsDefault(string timeout)
        {
            using (var app = new AppSession())
            {
                // Saving 30 first proves an edit sticks, so the later 1440 can only come from the
                // fallback for a non-number.
                var screen = app.Run(OpenSettings, "type editTextCacheTimeout 30", "back", OpenSettings);
                Assert.Contains("editTextCacheTimeout: \"30\"", screen);

                screen = app.Run($"type editTextCacheTimeout {timeout}", "back", OpenSettings);
                Assert.Contains("editTextCacheTimeout: \"1440\"", screen);
            }
        }

        [Fact]
        public void ClearSearchHistory_DropsSuggestionsAndCachedResults()
        {
            using (var app = new AppSession())
            {
                app.Search("debian");

                app.Run(OpenSettings);
                // Taken here so the next TakeLog holds only what the clear-cache tap logs.
                app.TakeLog();
                var screen = app.Run("tap buttonClearCache");
                Assert.Contains("textViewCachedQueriesCount: 0", screen);
                Assert.Contains("snackbar: Search history cleared", screen);
                // The logged count is 1, matching the one search made before.
                Assert.Matches(@"Logging event: CACHE_CLEARED \{CACHE_COUNT=1\}", app.TakeLog());

                // These are the same touches that list search history in the restart test; after
                // the clear, no history row appears.
                screen = app.Run("back", "touch autoCompleteTextViewSearch 1070", "touch autoCompleteTextViewSearch 10");
                Assert.DoesNotContain("auto_complete_title_with_count_title", screen);
                app.IndexerRequests();
                app.Search("debian");
                // The search reaches all four enabled sources again, so no cached result was used.
                Assert.Equal(4, app.IndexerRequests());
            }
        }

        [Fact]
        public void Reset_ShowsStoredSettingsAgain()
        {
            using (var app = new AppSession())
            {
                // Reset after turning RARBG on must show the stored off again.
                var screen = app.Run(OpenSettings, "toggle settings_label_toggle_rarbg_indexer", "menu navSettingsReset");

                Assert.Contains("RARBG | labeled_toggle_switch: off", screen);
                Assert.Contains("snackbar: Settings reset", screen);
            }
        }

        [Fact]
        public void PurchaseDeclined_ShowsFailureAndEnablesButtonAgain()
        {
            using (var app = new AppSession())
            {
                var screen = app.Run(OpenSettings, "tap buttonPurchaseAdRemoval");

                Assert.Contains("snackbar: Purchase failed", screen);
                // After the failed purchase, the purchase button line no longer carries the
                // disabled marker.
                Assert.DoesNotContain("[disabled]", Line(screen, "buttonPurchaseAdRemoval"));
            }
        }

        [Fact]
        public void ClearPurchases_ShowsRemoveAdsSectionAgain()
        {
            using (var app = new AppSession())
            {
                ((InAppBillingImplementation)CrossInAppBilling.Current).MarkProductOwned("remove_ads");
                // Marked owned before settings opens, so the remove-ads section is hidden.
                Assert.DoesNotContain("linearLayoutRemoveAds", app.Run(OpenSettings));

                Assert.Contains("linearLayoutRemoveAds:", app.Run("tap fabClearPurchases"));
            }
        }

        [Fact]
        public void Rotate_KeepsUnsavedEdits()
        {
            using (var app = new AppSession())
            {
                // Dark theme, Zooqle on and timeout 30 are edited but never saved, then the screen
                // rotates.
                var screen = app.Run(OpenSettings, "tap recyclerViewTheme 2", "toggle settings_label_toggle_zooqle_indexer",
                    "type editTextCacheTimeout 30", "rotate");

                Assert.Contains("2. [thm_background_dark + thm_selected]", screen);
                // Item 3 loses its selected marker because the theme chosen before rotation is
                // kept.
                Assert.Contains("3. [thm_background_light]" + Environment.NewLine, screen);
                Assert.Contains("Zooqle | labeled_toggle_switch: on", screen);
                Assert.Contains("editTextCacheTimeout: \"30\"", screen);
            }
        }

        [Fact]
        public void Restart_KeepsSettingsThemeAndHistory()
        {
            string folder;
            using (var first = new AppSession())
            {
                // The second session opens the same data folder, like a restart of the app.
                folder = first.DataFolder;
                first.Search("debian");
                first.Run(OpenSettings, "tap recyclerViewTheme 2", "toggle settings_label_toggle_zooqle_indexer",
                    "type editTextCacheTimeout 30", "back");
            }

            using (var second = new AppSession(folder))
            {
                // The restarted app opens in the dark theme saved by the first session.
                Assert.Contains("== SearchActivity (AppThemeDark) ==", second.Screen);
                Assert.Contains("1. auto_complete_title_with_count_title: debian", second.Run("touch autoCompleteTextViewSearch 10"));

                var screen = second.Run(OpenSettings);
                Assert.Contains("2. [thm_background_dark + thm_selected]", screen);
                Assert.Contains("Zooqle | labeled_toggle_switch: on", screen);
                Assert.Contains("editTextCacheTimeout: \"30\"", screen);
            }
        }

        [Fact]
        public void ZeroTimeout_AsksIndexersForEverySearch()
        {
            using (var app = new AppSession())
            {
                // A timeout of 0 is saved with Back, then kept across a rotation.
                app.Run(OpenSettings, "type editTextCacheTimeout 0", "back", "rotate");
                app.IndexerRequests();

                app.Search("debian");
                Assert.Equal(4, app.IndexerRequests());
                app.Search("debian");
                // The repeated search again sends one request to each of the four enabled sources,
                // so nothing was served from the cache.
                Assert.Equal(4, app.IndexerRequests());
            }
        }
    }
}
