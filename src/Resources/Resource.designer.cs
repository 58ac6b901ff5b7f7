// Stands in for the Resource class that aapt and the Xamarin build generate from src/Resources.

namespace ShrimpleSearch
{
    public partial class Resource
    {
        public partial class Animation
        {
            public const int abc_fade_in = 0x7f010000;
            public const int abc_fade_out = 0x7f010001;
            public const int activity_slide_out_bottom = 0x7f010002;
            public const int do_nothing = 0x7f010003;
        }

        public partial class Attribute
        {
            public const int civ_drawablePaddingBottom = 0x7f020000;
            public const int civ_imageSrc = 0x7f020001;
            public const int civ_primaryCaptionBottomMargin = 0x7f020002;
            public const int civ_primaryCaptionFontFamily = 0x7f020003;
            public const int civ_primaryCaptionLetterSpacing = 0x7f020004;
            public const int civ_primaryCaptionLineSpacing = 0x7f020005;
            public const int civ_primaryCaptionText = 0x7f020006;
            public const int civ_primaryCaptionTextColor = 0x7f020007;
            public const int civ_primaryCaptionTextSize = 0x7f020008;
            public const int civ_secondaryCaptionFontFamily = 0x7f020009;
            public const int civ_secondaryCaptionHorizontalMargins = 0x7f02000a;
            public const int civ_secondaryCaptionLetterSpacing = 0x7f02000b;
            public const int civ_secondaryCaptionLineSpacing = 0x7f02000c;
            public const int civ_secondaryCaptionText = 0x7f02000d;
            public const int civ_secondaryCaptionTextColor = 0x7f02000e;
            public const int civ_secondaryCaptionTextSize = 0x7f02000f;
            public const int colorPrimaryVariant = 0x7f020010;
            public const int lst_letterSpacing = 0x7f020011;
            public const int snackBarError = 0x7f020012;
            public const int snackBarSuccess = 0x7f020013;
            public const int snackBarText = 0x7f020014;
            public const int title = 0x7f020015;
        }

        public partial class Color
        {
            public const int caption_primary_text = 0x7f030000;
            public const int caption_secondary_text = 0x7f030001;
            public const int primary_variant_dark = 0x7f030002;
            public const int primary_variant_green = 0x7f030003;
            public const int primary_variant_light = 0x7f030004;
            public const int snackbar_error = 0x7f030005;
            public const int snackbar_success = 0x7f030006;
            public const int snackbar_text = 0x7f030007;
            public const int thm_radio_button_selected_dark = 0x7f030008;
            public const int thm_radio_button_selected_green = 0x7f030009;
            public const int thm_radio_button_selected_light = 0x7f03000a;
        }

        public partial class Dimension
        {
            public const int caption_primary_text_size = 0x7f040000;
            public const int caption_secondary_horizontal_margins = 0x7f040001;
            public const int caption_secondary_text_size = 0x7f040002;
            public const int item_spacing_small = 0x7f040003;
        }

        public partial class Drawable
        {
            public const int ic_caption_no_results = 0x7f050000;
            public const int ic_caption_search = 0x7f050001;
            public const int ic_clear_24dp = 0x7f050002;
            public const int thm_background_dark = 0x7f050003;
            public const int thm_background_green = 0x7f050004;
            public const int thm_background_light = 0x7f050005;
            public const int thm_selected = 0x7f050006;
        }

        public partial class Id
        {
            public const int autoCompleteTextViewSearch = 0x7f060000;
            public const int auto_complete_title_with_count_count = 0x7f060001;
            public const int auto_complete_title_with_count_title = 0x7f060002;
            public const int buttonClearCache = 0x7f060003;
            public const int buttonPurchaseAdRemoval = 0x7f060004;
            public const int button_copy = 0x7f060005;
            public const int button_download = 0x7f060006;
            public const int captionImageViewNoSearchResults = 0x7f060007;
            public const int captionImageViewSearchActivity = 0x7f060008;
            public const int coordinatorLayoutSearch = 0x7f060009;
            public const int coordinatorLayoutSettings = 0x7f06000a;
            public const int editTextCacheTimeout = 0x7f06000b;
            public const int fabClearPurchases = 0x7f06000c;
            public const int fabPurchase = 0x7f06000d;
            public const int frameLayoutBannerContainer = 0x7f06000e;
            public const int indexerToggles = 0x7f06000f;
            public const int labeled_toggle_switch = 0x7f060010;
            public const int labeled_toggle_title = 0x7f060011;
            public const int linearLayoutRemoveAds = 0x7f060012;
            public const int linearLayoutSettings = 0x7f060013;
            public const int menu_settings = 0x7f060014;
            public const int menu_sort_search_results_indexer_asc = 0x7f060015;
            public const int menu_sort_search_results_indexer_desc = 0x7f060016;
            public const int menu_sort_search_results_leechers_asc = 0x7f060017;
            public const int menu_sort_search_results_leechers_desc = 0x7f060018;
            public const int menu_sort_search_results_seeders_asc = 0x7f060019;
            public const int menu_sort_search_results_seeders_desc = 0x7f06001a;
            public const int menu_sort_search_results_size_asc = 0x7f06001b;
            public const int menu_sort_search_results_size_desc = 0x7f06001c;
            public const int menu_sort_search_results_title_asc = 0x7f06001d;
            public const int menu_sort_search_results_title_desc = 0x7f06001e;
            public const int navSettingsReset = 0x7f06001f;
            public const int recyclerViewSearch = 0x7f060020;
            public const int recyclerViewTheme = 0x7f060021;
            public const int refreshLayoutSwipeSearchActivity = 0x7f060022;
            public const int settings_label_toggle_leetx_indexer = 0x7f060023;
            public const int settings_label_toggle_limetorrents_indexer = 0x7f060024;
            public const int settings_label_toggle_nyaa_indexer = 0x7f060025;
            public const int settings_label_toggle_rarbg_indexer = 0x7f060026;
            public const int settings_label_toggle_thepiratebay_indexer = 0x7f060027;
            public const int settings_label_toggle_zooqle_indexer = 0x7f060028;
            // The design library's Snackbar gives its text view this id; no file here declares it.
            public const int snackbar_text = 0x7f060029;
            public const int textViewCachedQueriesCount = 0x7f06002a;
            public const int toggleNoSeeders = 0x7f06002b;
            public const int toolbarSearch = 0x7f06002c;
            public const int toolbarSettings = 0x7f06002d;
            public const int tv_leechers = 0x7f06002e;
            public const int tv_result_count = 0x7f06002f;
            public const int tv_seeders = 0x7f060030;
            public const int tv_size = 0x7f060031;
            public const int tv_title = 0x7f060032;
            public const int tv_uploaded_on = 0x7f060033;
        }

        public partial class Layout
        {
            public const int IndexerToggles = 0x7f070000;
            public const int LabeledToggle = 0x7f070001;
            public const int activity_search = 0x7f070002;
            public const int activity_settings = 0x7f070003;
            public const int listitem_query_result = 0x7f070004;
            public const int listitem_query_result_count = 0x7f070005;
            public const int row_auto_complete_title_with_count = 0x7f070006;
        }

        public partial class Menu
        {
            public const int options_menu_search = 0x7f080000;
            public const int settings = 0x7f080001;
        }

        public partial class Mipmap
        {
            public const int ic_launcher = 0x7f090000;
            public const int ic_launcher_foreground = 0x7f090001;
            public const int ic_launcher_round = 0x7f090002;
        }

        public partial class String
        {
            public const int app_name = 0x7f0a0000;
            public const int button_copy = 0x7f0a0001;
            public const int button_download = 0x7f0a0002;
            public const int caption_no_results_primary = 0x7f0a0003;
            public const int caption_no_results_secondary = 0x7f0a0004;
            public const int caption_search_primary = 0x7f0a0005;
            public const int caption_search_secondary = 0x7f0a0006;
            public const int indexer_leetx = 0x7f0a0007;
            public const int indexer_limetorrents = 0x7f0a0008;
            public const int indexer_nyaa = 0x7f0a0009;
            public const int indexer_rarbg = 0x7f0a000a;
            public const int indexer_thepiratebay = 0x7f0a000b;
            public const int indexer_zooqle = 0x7f0a000c;
            public const int link_copied = 0x7f0a000d;
            public const int message_cache_cleared = 0x7f0a000e;
            public const int message_purchase_failed = 0x7f0a000f;
            public const int message_purchase_successful = 0x7f0a0010;
            public const int message_settings_saved = 0x7f0a0011;
            public const int message_unknown_error = 0x7f0a0012;
            public const int remove_ads = 0x7f0a0013;
            public const int search_hint = 0x7f0a0014;
            public const int search_results = 0x7f0a0015;
            public const int settings = 0x7f0a0016;
            public const int settings_cache_timeout = 0x7f0a0017;
            public const int settings_cached_queries = 0x7f0a0018;
            public const int settings_clear_cache = 0x7f0a0019;
            public const int settings_clear_purchases = 0x7f0a001a;
            public const int settings_dialog_purchase_failed = 0x7f0a001b;
            public const int settings_dialog_purchase_succeeded = 0x7f0a001c;
            public const int settings_hide_no_seeders = 0x7f0a001d;
            public const int settings_indexers = 0x7f0a001e;
            public const int settings_remove_ads_description = 0x7f0a001f;
            public const int settings_reset = 0x7f0a0020;
            public const int settings_results = 0x7f0a0021;
            public const int settings_saved = 0x7f0a0022;
            public const int settings_theme = 0x7f0a0023;
            public const int sort_indexer_a_to_z = 0x7f0a0024;
            public const int sort_indexer_z_to_a = 0x7f0a0025;
            public const int sort_leechers_high_to_low = 0x7f0a0026;
            public const int sort_leechers_low_to_high = 0x7f0a0027;
            public const int sort_seeders_high_to_low = 0x7f0a0028;
            public const int sort_seeders_low_to_high = 0x7f0a0029;
            public const int sort_size_large_to_small = 0x7f0a002a;
            public const int sort_size_small_to_large = 0x7f0a002b;
            public const int sort_title_a_to_z = 0x7f0a002c;
            public const int sort_title_z_to_a = 0x7f0a002d;
            public const int unable_to_find_app_to_handle_magnet_uri = 0x7f0a002e;
            public const int unexpected_error_please_try_again = 0x7f0a002f;
        }

        public partial class Style
        {
            public const int AppTheme_Splash = 0x7f0b0000;
            public const int AppThemeDark = 0x7f0b0001;
            public const int AppThemeGreen = 0x7f0b0002;
            public const int AppThemeLight = 0x7f0b0003;
        }

        public partial class Styleable
        {
            public static int[] CaptionImageView = new int[] {
                ShrimpleSearch.Resource.Attribute.civ_drawablePaddingBottom,
                ShrimpleSearch.Resource.Attribute.civ_imageSrc,
                ShrimpleSearch.Resource.Attribute.civ_primaryCaptionBottomMargin,
                ShrimpleSearch.Resource.Attribute.civ_primaryCaptionFontFamily,
                ShrimpleSearch.Resource.Attribute.civ_primaryCaptionLetterSpacing,
                ShrimpleSearch.Resource.Attribute.civ_primaryCaptionLineSpacing,
                ShrimpleSearch.Resource.Attribute.civ_primaryCaptionText,
                ShrimpleSearch.Resource.Attribute.civ_primaryCaptionTextColor,
                ShrimpleSearch.Resource.Attribute.civ_primaryCaptionTextSize,
                ShrimpleSearch.Resource.Attribute.civ_secondaryCaptionFontFamily,
                ShrimpleSearch.Resource.Attribute.civ_secondaryCaptionHorizontalMargins,
                ShrimpleSearch.Resource.Attribute.civ_secondaryCaptionLetterSpacing,
                ShrimpleSearch.Resource.Attribute.civ_secondaryCaptionLineSpacing,
                ShrimpleSearch.Resource.Attribute.civ_secondaryCaptionText,
                ShrimpleSearch.Resource.Attribute.civ_secondaryCaptionTextColor,
                ShrimpleSearch.Resource.Attribute.civ_secondaryCaptionTextSize
            };
            public const int CaptionImageView_civ_drawablePaddingBottom = 0;
            public const int CaptionImageView_civ_imageSrc = 1;
            public const int CaptionImageView_civ_primaryCaptionBottomMargin = 2;
            public const int CaptionImageView_civ_primaryCaptionFontFamily = 3;
            public const int CaptionImageView_civ_primaryCaptionLetterSpacing = 4;
            public const int CaptionImageView_civ_primaryCaptionLineSpacing = 5;
            public const int CaptionImageView_civ_primaryCaptionText = 6;
            public const int CaptionImageView_civ_primaryCaptionTextColor = 7;
            public const int CaptionImageView_civ_primaryCaptionTextSize = 8;
            public const int CaptionImageView_civ_secondaryCaptionFontFamily = 9;
            public const int CaptionImageView_civ_secondaryCaptionHorizontalMargins = 10;
            public const int CaptionImageView_civ_secondaryCaptionLetterSpacing = 11;
            public const int CaptionImageView_civ_secondaryCaptionLineSpacing = 12;
            public const int CaptionImageView_civ_secondaryCaptionText = 13;
            public const int CaptionImageView_civ_secondaryCaptionTextColor = 14;
            public const int CaptionImageView_civ_secondaryCaptionTextSize = 15;

            public static int[] LabeledToggle = new int[] {
                ShrimpleSearch.Resource.Attribute.title
            };
            public const int LabeledToggle_title = 0;

            public static int[] LetterSpacingTextView = new int[] {
                ShrimpleSearch.Resource.Attribute.lst_letterSpacing
            };
            public const int LetterSpacingTextView_lst_letterSpacing = 0;
        }
    }
}
