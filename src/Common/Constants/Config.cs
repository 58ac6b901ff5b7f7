/*
 * Holds the app's fixed configuration. It defines one settings object per search indexer, most
 * with a base address and a one-page limit, and one with an app id instead. It also defines the
 * Akavache naming strings, the three selectable themes, and the settings a new user starts with.
 * The fields are static readonly and created once, when the type is initialized;
 * DefaultThemeResourceId instead reads its resource id on each access.
 */
using System.Collections.Generic;
using ShrimpleSearch.Models;
using Sweater.Core.Constants;

namespace ShrimpleSearch.Common.Constants
{
    public static class Config
    {
        /// <summary>
        /// MaxPages of 1 keeps this indexer, like the others that set it, to a single page per
        /// query.
        /// </summary>
        public static readonly Sweater.Core.Indexers.Public.LeetX.Models.Settings LeetX = new Sweater.Core.Indexers.Public.LeetX.Models.Settings
        {
            BaseUrl = @"https://1337x.to",
            MaxPages = 1
        };

        public static readonly Sweater.Core.Indexers.Public.LimeTorrents.Models.Settings LimeTorrents = new Sweater.Core.Indexers.Public.LimeTorrents.Models.Settings
        {
            BaseUrl = @"https://limetorrents.info",
            MaxPages = 1
        };

        public static readonly Sweater.Core.Indexers.Public.Nyaa.Models.Settings NyaaSettings = new Sweater.Core.Indexers.Public.Nyaa.Models.Settings
        {
            BaseUrl = @"https://nyaa.si",
            MaxPages = 1
        };

        /// <summary>
        /// Sets an app id and leaves MaxPages at whatever the settings type defaults to.
        /// </summary>
        public static readonly Sweater.Core.Indexers.Public.Rarbg.Models.Settings Rarbg = new Sweater.Core.Indexers.Public.Rarbg.Models.Settings
        {
            BaseUrl = @"https://torrentapi.org",
            AppId = "shrimple-search"
        };

        public static readonly Sweater.Core.Indexers.Public.ThePirateBay.Models.Settings ThePirateBay = new Sweater.Core.Indexers.Public.ThePirateBay.Models.Settings
        {
            BaseUrl = @"https://thepiratebay.org",
            MaxPages = 1
        };

        public static readonly Sweater.Core.Indexers.Public.Zooqle.Models.Settings ZooqleSettings = new Sweater.Core.Indexers.Public.Zooqle.Models.Settings
        {
            BaseUrl = @"https://zooqle.com",
            MaxPages = 1
        };

        /// <summary>
        /// Expression-bodied, so it is evaluated on every read, unlike the readonly fields.
        /// </summary>
        public static int DefaultThemeResourceId => Resource.Style.AppThemeLight;

        public static readonly string AkavacheApplicationName = "maneki";

        public static readonly string AkavacheUserSettingsKey = "maneki_user_settings";

        public static readonly string AkavacheQueryCacheKey = "query_cache";

        /// <summary>
        /// An array exposed as IList: Add and Remove throw NotSupportedException because arrays
        /// have a fixed size, but elements can still be replaced, since readonly fixes only the
        /// reference.
        /// </summary>
        public static readonly IList<ThemeOption> ThemeOptions = new[]
        {
            new ThemeOption
            {
                // All three options share the same selected drawable and differ in theme,
                // background and tint.
                ThemeResourceId = Resource.Style.AppThemeGreen,
                BackgroundResourceId = Resource.Drawable.thm_background_green,
                SelectedDrawableResourceId = Resource.Drawable.thm_selected,
                SelectedDrawableTint = Resource.Color.thm_radio_button_selected_green
            },
            new ThemeOption
            {
                ThemeResourceId = Resource.Style.AppThemeDark,
                BackgroundResourceId = Resource.Drawable.thm_background_dark,
                SelectedDrawableResourceId = Resource.Drawable.thm_selected,
                SelectedDrawableTint = Resource.Color.thm_radio_button_selected_dark
            },
            new ThemeOption
            {
                ThemeResourceId = Resource.Style.AppThemeLight,
                BackgroundResourceId = Resource.Drawable.thm_background_light,
                SelectedDrawableResourceId = Resource.Drawable.thm_selected,
                SelectedDrawableTint = Resource.Color.thm_radio_button_selected_light
            }
        };

        /// <summary>
        /// A single shared instance, so any edit to it, including its EnabledIndexers list, changes
        /// the defaults for every later reader. CacheTimespanMinutes of 1440 is 24 hours, and four
        /// of the six configured indexers start enabled.
        /// </summary>
        public static readonly UserSettings DefaultUserSettings = new UserSettings
        {
            ThemeId = Resource.Style.AppThemeLight,
            CacheTimespanMinutes = 1440,
            EnabledIndexers = new List<Indexer>
            {
                Indexer.LeetX,
                Indexer.ThePirateBay,
                Indexer.Nyaa,
                Indexer.LimeTorrents
            }
        };
    }
}
