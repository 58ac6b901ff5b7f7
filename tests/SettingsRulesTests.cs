/*
 * Checks the settings model and the classes around it directly, without driving the screen.
 * UserSettings is sent through a Bundle and through JSON and compared by value.
 * UserSettingsRepository is run over a store that fails and over a real UserAccountCache. The
 * IndexerToggles and LabeledToggle views are configured and read back. Every object comes from the
 * Settings helper, which fixes all fields except the indexer list, and AssertSameValues compares
 * those four fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Android.OS;
using Android.Views;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ShrimpleSearch.Caches;
using ShrimpleSearch.Caches.Contracts;
using ShrimpleSearch.Models;
using ShrimpleSearch.Repositories;
using ShrimpleSearch.Settings.Components;
using Sweater.Core.Constants;
using Xunit;

namespace ShrimpleSearch.Tests
{
    /// <summary>
    /// The rules the settings screen rests on, through the app's own classes.
    /// </summary>
    public class SettingsRulesTests
    {
        /// <summary>
        /// Every indexer in the order the expected results list the switches.
        /// </summary>
        private static readonly Indexer[] AllInSwitchOrder =
        {
            Indexer.ThePirateBay, Indexer.Rarbg, Indexer.LeetX, Indexer.Zooqle, Indexer.Nyaa, Indexer.LimeTorrents
        };

        /// <summary>
        /// The list reference goes straight into EnabledIndexers, so two calls given the same list
        /// share one List instance.
        /// </summary>
        private static UserSettings Settings(List<Indexer> indexers) => new UserSettings
        {
            ThemeId = Resource.Style.AppThemeDark,
            CacheTimespanMinutes = 30,
            HideNoSeederResults = true,
            EnabledIndexers = indexers
        };

        /// <summary>
        /// Compares field by field so a failure names the field; xUnit compares the two indexer
        /// lists by contents and order, and two nulls count as equal.
        /// </summary>
        private static void AssertSameValues(UserSettings expected, UserSettings actual)
        {
            Assert.Equal(expected.ThemeId, actual.ThemeId);
            Assert.Equal(expected.CacheTimespanMinutes, actual.CacheTimespanMinutes);
            Assert.Equal(expected.HideNoSeederResults, actual.HideNoSeederResults);
            Assert.Equal(expected.EnabledIndexers, actual.EnabledIndexers);
        }

        /// <summary>
        /// The bare InlineData passes an empty params array, so an empty list is round-tripped as
        /// well as three indexers out of switch order.
        /// </summary>
        [Theory]
        [InlineData]
        [InlineData(Indexer.Zooqle, Indexer.Nyaa, Indexer.Rarbg)]
        public void UserSettings_ParcelRoundTrip_KeepsAllFields(params Indexer[] indexers)
        {
            var settings = Settings(indexers.ToList());
            var bundle = new Bundle();

            bundle.PutParcelable("settings", settings);
            var copy = (UserSettings)bundle.GetParcelable("settings");

            // The copy must be a new instance rebuilt from the parcel, not the object that was put
            // in.
            Assert.NotSame(settings, copy);
            AssertSameValues(settings, copy);
        }

        [Theory]
        [InlineData("nothing", true)]
        [InlineData("theme", false)]
        [InlineData("timeout", false)]
        [InlineData("seeders", false)]
        [InlineData("list copy", true)]
        public void UserSettings_Equals_ComparesValuesAndListContents(string change, bool equal)
        {
            var indexers = new List<Indexer> { Indexer.Nyaa };
            var settings = Settings(indexers);
            // Only the "list copy" row gives other a separate list with equal contents, so it
            // alone shows that Equals compares list contents rather than references.
            var other = Settings(change == "list copy" ? new List<Indexer>(indexers) : indexers);
            // Each line changes its field only when its case is named: "theme" adds 1 to ThemeId,
            // and every other case adds 0 or XORs with false.
            other.ThemeId += change == "theme" ? 1 : 0;
            other.CacheTimespanMinutes += change == "timeout" ? 1 : 0;
            other.HideNoSeederResults ^= change == "seeders";

            Assert.Equal(equal, settings.Equals(other));
        }

        [Fact]
        public void UserSettings_Json_HoldsOnlyItsOwnProperties()
        {
            var settings = Settings(new List<Indexer> { Indexer.LeetX, Indexer.LimeTorrents });

            var json = JsonConvert.SerializeObject(settings);

            // Names are sorted so serializer order can't matter; any fifth property would break
            // the exact match.
            var names = JObject.Parse(json).Properties().Select(property => property.Name).OrderBy(name => name);
            Assert.Equal(new[] { "CacheTimespanMinutes", "EnabledIndexers", "HideNoSeederResults", "ThemeId" }, names);
            AssertSameValues(settings, JsonConvert.DeserializeObject<UserSettings>(json));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public async Task Repository_StoreFails_GivesDefaults(bool throwOnCall)
        {
            // Every call on the returned IUserAccountCache is routed to FailingCache.Invoke.
            var cache = DispatchProxy.Create<IUserAccountCache, FailingCache>();
            ((FailingCache)(object)cache).ThrowOnCall = throwOnCall;
            var defaults = Settings(new List<Indexer>());

            var repository = new UserSettingsRepository(cache, defaults, "settings");

            // In both cases the repository must hand back the very defaults instance.
            Assert.Same(defaults, await repository.GetUserSettings());
        }

        [Fact]
        public async Task Repository_ReadsStoredObject_AndFallsBackToDefaults()
        {
            using (new AppSession())
            {
                var defaults = Settings(new List<Indexer> { Indexer.Zooqle });
                // In a new session nothing is stored under this key yet, so the defaults instance
                // comes back.
                var repository = new UserSettingsRepository(new UserAccountCache(), defaults, "rules_settings");
                Assert.Same(defaults, await repository.GetUserSettings());

                // Stored with a null indexer list, which must survive the round trip as null.
                var stored = Settings(null);
                stored.CacheTimespanMinutes = 5;
                await repository.UpdateUserSettings(stored);

                var read = await repository.GetUserSettings();
                // The stored value is read back as a new object.
                Assert.NotSame(stored, read);
                AssertSameValues(stored, read);
                // With a null stored list, the enabled indexers fall back to the defaults' list.
                Assert.Same(defaults.EnabledIndexers, await repository.GetEnabledIndexers());
            }
        }

        /// <summary>
        /// Duplicates collapse and any order comes back in switch order; for example LimeTorrents,
        /// Nyaa, Nyaa, Rarbg reads back as Rarbg, Nyaa, LimeTorrents.
        /// </summary>
        [Theory]
        [InlineData(new Indexer[0], new Indexer[0])]
        [InlineData(
            new[] { Indexer.LimeTorrents, Indexer.Nyaa, Indexer.Nyaa, Indexer.Rarbg },
            new[] { Indexer.Rarbg, Indexer.Nyaa, Indexer.LimeTorrents })]
        [InlineData(
            new[] { Indexer.LimeTorrents, Indexer.Nyaa, Indexer.Zooqle, Indexer.LeetX, Indexer.Rarbg, Indexer.ThePirateBay },
            new[] { Indexer.ThePirateBay, Indexer.Rarbg, Indexer.LeetX, Indexer.Zooqle, Indexer.Nyaa, Indexer.LimeTorrents })]
        public void IndexerToggles_Configure_SetsSwitchesReadBackInSwitchOrder(Indexer[] configured, Indexer[] enabled)
        {
            using (new AppSession())
            {
                var layout = LayoutInflater.From(Android.App.Application.Context)
                    .Inflate(Resource.Layout.activity_settings, null, false);
                var toggles = layout.FindViewById<IndexerToggles>(Resource.Id.indexerToggles);
                // Everything is turned on first, so the second Configure must also switch off the
                // indexers it isn't given.
                toggles.Configure(AllInSwitchOrder.ToList());

                toggles.Configure(configured.ToList());

                Assert.Equal(enabled, toggles.GetEnabledIndexers());
            }
        }

        [Fact]
        public void LabeledToggle_BuiltInCode_CanBeConfiguredAndRead()
        {
            using (new AppSession())
            {
                // Built from code with only a Context rather than inflated from a layout.
                var toggle = new LabeledToggle(Android.App.Application.Context);

                toggle.Configure(true);

                Assert.True(toggle.IsChecked);
            }
        }

        /// <summary>
        /// A user account store that fails: every call throws, or answers with a failing observable.
        /// </summary>
        public class FailingCache : DispatchProxy
        {
            /// <summary>
            /// DispatchProxy.Create takes no arguments, so this is set on the proxy after it is
            /// created.
            /// </summary>
            public bool ThrowOnCall { get; set; }

            protected override object Invoke(MethodInfo targetMethod, object[] args)
            {
                // Every member other than Get throws; Get also throws when ThrowOnCall is set, and
                // otherwise returns an observable whose error reaches subscribers.
                if (ThrowOnCall || targetMethod.Name != nameof(IUserAccountCache.Get))
                {
                    throw new InvalidOperationException("store unavailable");
                }

                return Observable.Throw<byte[]>(new InvalidOperationException("store unavailable"));
            }
        }
    }
}
