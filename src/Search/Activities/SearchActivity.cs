/*
 * Runs the app's launcher screen. A typed query goes through the view model and the results are
 * shown in a list, along with a typeahead of cached queries, a sort menu, a round trip to
 * settings, and a banner ad with an ad-removal purchase. The current query, sort field, sort order
 * and theme-changed flag live in _stateParcelable. That object is saved to the bundle and, once
 * restored, the stored query runs again. Most work starts on thread-pool tasks via Task.Run, and
 * every view change is sent back through RunOnUiThread. OnCreate binds the views before
 * subscribing to or configuring them, and OnResume refreshes the typeahead before deciding on ads.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Gms.Ads;
using Android.Graphics;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Support.V4.Widget;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Text;
using Android.Views;
using Android.Widget;
using Autofac;
using Plugin.CurrentActivity;
using Plugin.InAppBilling;
using Plugin.InAppBilling.Abstractions;
using ShrimpleSearch.Common.Components;
using ShrimpleSearch.Common.Extensions;
using ShrimpleSearch.Models;
using ShrimpleSearch.Search.Adapters;
using ShrimpleSearch.Search.Helpers;
using ShrimpleSearch.Search.Parcelables;
using ShrimpleSearch.Search.ViewModels;
using ShrimpleSearch.Settings.Activities;
using Sweater.Core.Constants;
using Sweater.Core.Models;
using Uri = Android.Net.Uri;

namespace ShrimpleSearch.Search.Activities
{
    /// <summary>
    /// MainLauncher makes this the entry screen. The splash theme named here is replaced in
    /// OnCreate by App.ThemeId.
    /// </summary>
    [Activity(
        Label = "@string/app_name",
        MainLauncher = true,
        Icon = "@mipmap/ic_launcher",
        Theme = "@style/AppTheme.Splash",
        RoundIcon = "@mipmap/ic_launcher_round"
    )]
    public class SearchActivity : AppCompatActivity
    {
        /// <summary>
        /// Request code passed to StartActivityForResult so OnActivityResult can tell settings
        /// results apart from billing results.
        /// </summary>
        private const int ActivityResultCodeSettings = 32106;
        /// <summary>
        /// Bundle key under which _stateParcelable is saved and restored.
        /// </summary>
        private const string BundleSearchActivityInstanceState = "bundle_search_activity_instance_state";

        /// <summary>
        /// Its token is handed to WaitOrCancel around each view model query. An
        /// OperationCanceledException from that wait is swallowed in Query.
        /// </summary>
        private readonly CancellationTokenSource _tokenSource = new CancellationTokenSource();

        /// <summary>
        /// Resolved from App.Container in OnCreate. Handlers that log through it assume OnCreate
        /// has already run.
        /// </summary>
        private SearchActivityViewModel _viewModel;

        // Start with default settings (sort by seeders desc)
        private SearchActivityStateParcelable _stateParcelable = new SearchActivityStateParcelable
        {
            SortField = SortField.Seeders,
            SortOrder = SortOrder.Descending,
            Query = null
        };

        /// <summary>
        /// These view references are filled by BindViewComponents during OnCreate and stay null
        /// before that.
        /// </summary>
        private RecyclerView _recyclerViewSearch;
        private SearchAdapter _adapterSearch;
        private SwipeRefreshLayout _refreshLayoutSwipe;
        private CoordinatorLayout _coordinatorLayoutSearch;
        private FrameLayout _frameLayoutBannerContainer;
        private FloatingActionButton _fabPurchase;
        private AutoCompleteTextView _autoCompleteTextViewSearch;
        private Toolbar _toolbar;
        private CaptionImageView _captionImageViewSearch;
        private CaptionImageView _captionImageViewNoSearchResults;

        /// <summary>
        /// The user's theme is applied before base.OnCreate and SetContentView so the inflated
        /// layout uses it instead of the splash theme.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            SetTheme(App.ThemeId);
            base.OnCreate(bundle);

            // Registers this activity so code reading CrossCurrentActivity.Current gets this
            // instance.
            CrossCurrentActivity.Current.Activity = this;

            SetContentView(Resource.Layout.activity_search);

            _viewModel = App.Container.Resolve<SearchActivityViewModel>();
            // The adapter calls back into this activity when a row's download or copy button is
            // tapped.
            _adapterSearch = new SearchAdapter(
                OnDownloadButtonClick,
                OnCopyButtonClick
            );

            // Binding must come first, because subscribing and configuring dereference the bound
            // view fields.
            BindViewComponents();
            SubscribeToViewComponents();

            ConfigureRecyclerView();
            this.ConfigureSupportActionBar(_toolbar);
        }

        /// <summary>
        /// Loads cached queries into the search box's typeahead. A read failure is logged and the
        /// suggestions fall back to an empty list. It is called on every resume and after each
        /// successful query. Only the first call creates the adapter and attaches ItemClick, and
        /// later calls hand fresh items to the existing adapter, so the click handler is attached
        /// once.
        /// </summary>
        private async Task ConfigureAutoComplete()
        {
            IList<QueryCacheTypeaheadItem> cachedQueryItems = new List<QueryCacheTypeaheadItem>();

            // Get history
            try
            {
                cachedQueryItems = await _viewModel.GetCachedQueryItems();
            }
            catch (Exception e)
            {
                _viewModel.LogError("Failed to read cached query items", e);
            }

            // Adapter and view changes must happen on the UI thread, while this method is reached
            // from background tasks.
            RunOnUiThread(() =>
            {
                // An adapter of this type means setup already ran, so the else path just refreshes
                // its items.
                if (!(_autoCompleteTextViewSearch.Adapter is AutoCompleteTitleWithCountAdapter<QueryCacheTypeaheadItem>
                    autoCompleteTitleWithCountAdapter))
                {
                    // A threshold of 1 shows suggestions after the first typed character.
                    _autoCompleteTextViewSearch.Threshold = 1;
                    _autoCompleteTextViewSearch.Adapter =
                        new AutoCompleteTitleWithCountAdapter<QueryCacheTypeaheadItem>(
                            cachedQueryItems,
                            (s) => s.Query,
                            (s) => s.Count
                        );

                    // After a suggestion is picked, the box's Text holds that suggestion. It is
                    // searched with the current sort and the cache kept.
                    _autoCompleteTextViewSearch.ItemClick += (o, e) =>
                    {
                        Task.Run(
                            () => Query(
                                _autoCompleteTextViewSearch.Text,
                                _stateParcelable.SortField,
                                _stateParcelable.SortOrder,
                                false
                            )
                        );
                    };

                    return;
                }
                
                autoCompleteTitleWithCountAdapter.Configure(cachedQueryItems);
            });
        }

        /// <summary>
        /// The two steps run one after the other on a background task, so the ad check waits until
        /// the typeahead load finishes or fails.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            Task.Run(async () =>
            {
                await ConfigureAutoComplete();
                await ConfigureAds();
            });
        }

        /// <summary>
        /// Saving the parcelable lets the query, sort and theme flag survive recreation, including
        /// the Recreate triggered after settings change.
        /// </summary>
        protected override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            outState.PutParcelable(BundleSearchActivityInstanceState, _stateParcelable);
        }

        /// <summary>
        /// Restores the saved state. A set ThemeWasChanged flag means the activity was recreated
        /// after saving settings, so the flag is cleared and a confirmation snack is shown. A
        /// non-blank stored query is then searched again with the stored sort. Any exception here
        /// is logged instead of crashing.
        /// </summary>
        protected override void OnRestoreInstanceState(Bundle savedInstanceState)
        {
            base.OnRestoreInstanceState(savedInstanceState);

            try
            {
                _stateParcelable = (SearchActivityStateParcelable) savedInstanceState.GetParcelable(
                    BundleSearchActivityInstanceState
                );

                if (_stateParcelable.ThemeWasChanged)
                {
                    _stateParcelable.ThemeWasChanged = false;
                    ShowSettingsSavedSnack();
                }

                if (string.IsNullOrWhiteSpace(_stateParcelable.Query))
                {
                    return;
                }

                // Query is called without clearCache, so it defaults to false and cached results
                // may be reused.
                Task.Run(async () =>
                {
                    await Query(
                        _stateParcelable.Query,
                        _stateParcelable.SortField,
                        _stateParcelable.SortOrder
                    );
                });
            }
            catch (Exception e)
            {
                _viewModel.LogError("Failed to restore instance state", e);
            }
        }

        private void BindViewComponents()
        {
            _toolbar = FindViewById<Toolbar>(Resource.Id.toolbarSearch);
            _recyclerViewSearch = FindViewById<RecyclerView>(Resource.Id.recyclerViewSearch);
            _autoCompleteTextViewSearch = FindViewById<AutoCompleteTextView>(Resource.Id.autoCompleteTextViewSearch);
            _refreshLayoutSwipe = FindViewById<SwipeRefreshLayout>(Resource.Id.refreshLayoutSwipeSearchActivity);
            _coordinatorLayoutSearch = FindViewById<CoordinatorLayout>(Resource.Id.coordinatorLayoutSearch);
            _frameLayoutBannerContainer = FindViewById<FrameLayout>(Resource.Id.frameLayoutBannerContainer);
            _fabPurchase = FindViewById<FloatingActionButton>(Resource.Id.fabPurchase);
            _captionImageViewSearch = FindViewById<CaptionImageView>(Resource.Id.captionImageViewSearchActivity);
            _captionImageViewNoSearchResults = FindViewById<CaptionImageView>(Resource.Id.captionImageViewNoSearchResults);
        }

        /// <summary>
        /// Wires the refresh gesture, the search box's editor, text and touch events, and the
        /// purchase button.
        /// </summary>
        private void SubscribeToViewComponents()
        {
            _refreshLayoutSwipe.Refresh += OnSwipeRefresh;

            _autoCompleteTextViewSearch.EditorAction += OnEditTextEditorAction;
            _autoCompleteTextViewSearch.AfterTextChanged += OnEditTextTextChanged;
            _autoCompleteTextViewSearch.Touch += OnEditTextTouch;

            // The purchase flow awaits billing calls, so it runs off the UI thread.
            _fabPurchase.Click += (s, e) => Task.Run(OnPurchaseAdRemovalClicked);
        }

        /// <summary>
        /// Handles taps on the clear icon and opens history on an empty box. Index 2 of the
        /// compound drawables is the right-hand one. On a finger-up, a touch counts as a clear when
        /// its x falls inside the right padding, which holds that icon. For example, with Width 600
        /// and TotalPaddingRight 72, any x of 528 or more clears. The event is then passed to the
        /// view's own OnTouchEvent so normal caret and focus handling still happens.
        /// </summary>
        private void OnEditTextTouch(object sender, View.TouchEventArgs e)
        {
            var drawableRight = _autoCompleteTextViewSearch.GetCompoundDrawables()[2];
            if (drawableRight != null && e.Event.Action == MotionEventActions.Up)
            {
                var touchPointX = e.Event.GetX();
                var rightPadding = _autoCompleteTextViewSearch.TotalPaddingRight;

                if (touchPointX >= _autoCompleteTextViewSearch.Width - rightPadding)
                {
                    OnClearQueryClicked();

                    e.Handled = true;
                }

                (sender as AutoCompleteTextView)?.OnTouchEvent(e.Event);
            }
            else
            {
                // With no clear icon, or for any action other than up, an empty box opens the
                // history dropdown. In that case the event is consumed after being forwarded to
                // the view. Non-empty text leaves the event unhandled for default processing.
                if (string.IsNullOrEmpty(_autoCompleteTextViewSearch.Text))
                {
                    _autoCompleteTextViewSearch.ShowDropDown();

                    e.Handled = true;

                    (sender as AutoCompleteTextView)?.OnTouchEvent(e.Event);
                }
                else
                {
                    e.Handled = false;
                }
            }
        }

        /// <summary>
        /// Emptying the text also removes the clear icon through SetAutoCompleteDrawableRight.
        /// </summary>
        private void OnClearQueryClicked()
        {
            _autoCompleteTextViewSearch.Text = null;
            SetAutoCompleteDrawableRight();
        }

        /// <summary>
        /// Shows the clear icon only while there is text. The other three sides are always set to
        /// null.
        /// </summary>
        private void SetAutoCompleteDrawableRight() => _autoCompleteTextViewSearch.SetCompoundDrawablesWithIntrinsicBounds(
            null,
            null,
            string.IsNullOrEmpty(_autoCompleteTextViewSearch.Text) ? null : GetDrawable(Resource.Drawable.ic_clear_24dp),
            null
        );

        /// <summary>
        /// Keeps the clear icon in step with the text after every edit.
        /// </summary>
        private void OnEditTextTextChanged(object sender, AfterTextChangedEventArgs e) => SetAutoCompleteDrawableRight();

        /// <summary>
        /// Starts a search only for the IME Search action or an Enter key. Event can be null for
        /// IME actions, hence the null-conditional. Other actions are left unhandled.
        /// </summary>
        private void OnEditTextEditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            if (e.ActionId != Android.Views.InputMethods.ImeAction.Search &&
                e.Event?.KeyCode != Keycode.Enter)
            {
                e.Handled = false;

                return;
            }

            // Focus and the soft keyboard are dropped before the search starts in the background.
            _autoCompleteTextViewSearch.ClearFocus();
            this.HideSoftKeyboard();

            Task.Run(
                () => Query(
                    _autoCompleteTextViewSearch.Text,
                    _stateParcelable.SortField,
                    _stateParcelable.SortOrder,
                    false
                )
            );
        }

        /// <summary>
        /// After inflating, the menu item matching the current sort is checked. This includes a
        /// sort restored from saved state.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.options_menu_search, menu);

            RestoreMenuSelectionState(menu, _stateParcelable);

            return true;
        }

        /// <summary>
        /// All ten sort items take one path. UpdateSortOrder maps the tapped item back to a field
        /// and order.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.menu_sort_search_results_seeders_desc:
                case Resource.Id.menu_sort_search_results_seeders_asc:
                case Resource.Id.menu_sort_search_results_title_asc:
                case Resource.Id.menu_sort_search_results_title_desc:
                case Resource.Id.menu_sort_search_results_indexer_asc:
                case Resource.Id.menu_sort_search_results_indexer_desc:
                case Resource.Id.menu_sort_search_results_leechers_asc:
                case Resource.Id.menu_sort_search_results_leechers_desc:
                case Resource.Id.menu_sort_search_results_size_asc:
                case Resource.Id.menu_sort_search_results_size_desc:
                    _viewModel.LogMenuSortTapEvent();
                    Task.Run(async () => { await UpdateSortOrder(item); });
                    return true;
                case Resource.Id.menu_settings:
                    _viewModel.LogMenuSettingsTapEvent();
                    StartSettingsActivity();
                    return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// SortMenuHelper turns the field and order pair into the id of the matching menu item.
        /// </summary>
        private static void RestoreMenuSelectionState(IMenu menu, SearchActivityStateParcelable stateParcelable)
        {
            var sortFieldMenuItemId =
                SortMenuHelper.GetMenuItemId(stateParcelable.SortField, stateParcelable.SortOrder);
            
            var menuItem = menu.FindItem(sortFieldMenuItemId);
            menuItem.SetChecked(true);
        }

        /// <summary>
        /// Opens the result's magnet URI with ACTION_VIEW. When no installed app can handle it,
        /// ActivityNotFoundException is caught, and a snack is shown and logged.
        /// </summary>
        private void OnDownloadButtonClick(TorrentQueryResult torrent)
        {
            _viewModel.LogDownloadButtonTapEvent();

            try
            {
                var intent = new Intent(Intent.ActionView, Uri.Parse(torrent.MagnetUri));

                intent.SetFlags(ActivityFlags.ClearTop | 
                                ActivityFlags.NewTask);

                StartActivity(intent);
            }
            catch (ActivityNotFoundException)
            {
                ShowActivityNotFoundSnack();
                _viewModel.LogNoTorrentAppFoundEvent();
            }
        }

        /// <summary>
        /// Logging runs on the thread pool. The magnet URI is copied under the label "magnetUri"
        /// and confirmed with a short snack.
        /// </summary>
        private void OnCopyButtonClick(TorrentQueryResult torrentQueryResult)
        {
            Task.Run(() => _viewModel.LogCopyButtonTapEvent());

            this.CopyToClipboard("magnetUri", torrentQueryResult.MagnetUri);
            _coordinatorLayoutSearch.ShowSnack(
                GetString(Resource.String.link_copied),
                this.GetThemeAttributeSnackSuccess(),
                this.GetThemeAttributeSnackTextColor(),
                Snackbar.LengthShort
            );
        }

        /// <summary>
        /// The settings result comes back through OnActivityResult with ActivityResultCodeSettings.
        /// A fade animation replaces the default transition.
        /// </summary>
        private void StartSettingsActivity()
        {
            StartActivityForResult(
                new Intent(this, typeof(SettingsActivity)),
                ActivityResultCodeSettings
            );
            OverridePendingTransition(Resource.Animation.abc_fade_in, Resource.Animation.abc_fade_out);
        }

        /// <summary>
        /// Any request code other than the settings one is passed to the billing plugin. Its
        /// exceptions are logged as purchase failures.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            
            if (requestCode == ActivityResultCodeSettings)
            {
                OnSettingsActivityResult(data);
            }
            else
            {
                try
                {
                    InAppBillingImplementation.HandleActivityResult(requestCode, resultCode, data);
                }
                catch (Exception e)
                {
                    _viewModel.LogError("Failed to make purchase", e);
                }
            }
        }

        /// <summary>
        /// A null intent means settings returned nothing, so there is nothing to apply. When
        /// UpdateUserSettings reports true, ThemeWasChanged is set and the activity is recreated.
        /// The flag travels through OnSaveInstanceState and OnRestoreInstanceState, where it
        /// triggers the settings-saved snack.
        /// </summary>
        private void OnSettingsActivityResult(Intent data)
        {
            if (data == null)
            {
                return;
            }
            
            var resultUserSettings = data.GetParcelableExtra("result_user_settings") as UserSettings;

            Task.Run(async () =>
            {
                if (await _viewModel.UpdateUserSettings(resultUserSettings))
                {
                    _stateParcelable.ThemeWasChanged = true;
                    RunOnUiThread(Recreate);
                }
            });
        }

        /// <summary>
        /// A pull-to-refresh is the only caller that passes clearCache as true.
        /// </summary>
        private void OnSwipeRefresh(object sender, EventArgs e)
        {
            Task.Run(
                () => Query(
                    _autoCompleteTextViewSearch.Text,
                    _stateParcelable.SortField,
                    _stateParcelable.SortOrder,
                    true
                )
            );
        }

        /// <summary>
        /// Runs a search and drives the list, spinner and captions. Blank input falls back to the
        /// stored query and puts it back in the box. For example, an empty box after a rotation
        /// re-searches the last query. With no query at all, it just stops the spinner. The query
        /// and sort are stored before fetching, so saved state reflects the latest request even if
        /// the fetch fails.
        /// </summary>
        private async Task Query(
            string query, 
            SortField sortField = SortField.Seeders,
            SortOrder sortOrder = SortOrder.Descending,
            bool clearCache = false)
        {
            if (string.IsNullOrWhiteSpace(query) && _stateParcelable.Query != null)
            {
                query = _stateParcelable.Query;

                RunOnUiThread(() => _autoCompleteTextViewSearch.Text = query);
            }

            if (string.IsNullOrWhiteSpace(query))
            {
                RunOnUiThread(() => _refreshLayoutSwipe.Refreshing = false);
                return;
            }

            _stateParcelable.Query = query;
            _stateParcelable.SortField = sortField;
            _stateParcelable.SortOrder = sortOrder;

            // Any earlier no-results or initial caption is hidden and the list is shown again
            // before fetching.
            RunOnUiThread(() =>
            {
                _refreshLayoutSwipe.Visibility = ViewStates.Visible;
                _captionImageViewSearch.Visibility = ViewStates.Gone;
                _captionImageViewNoSearchResults.Visibility = ViewStates.Gone;
            });
            
            try
            {
                RunOnUiThread(() =>
                {
                    _adapterSearch.Clear();
                    _refreshLayoutSwipe.Refreshing = true;
                });

                IList<TorrentQueryResult> results = await _viewModel.Query(
                    query,
                    sortField,
                    sortOrder,
                    clearCache
                ).WaitOrCancel(_tokenSource.Token);

                _stateParcelable.Query = query;

                // The typeahead is reloaded after each successful query so its cached items are
                // read again.
                await ConfigureAutoComplete();

                RunOnUiThread(() =>
                {
                    _refreshLayoutSwipe.Refreshing = false;
                    _adapterSearch.Configure(results);
                    // Only an empty list, not null, swaps the list for the no-results caption. A
                    // null result leaves the list visible and empty.
                    if (results?.Count == 0)
                    {
                        _captionImageViewNoSearchResults.Visibility = ViewStates.Visible;
                        _refreshLayoutSwipe.Visibility = ViewStates.Gone;
                    }
                });
            }
            catch (OperationCanceledException)
            {
                // NOOP
            }
            catch (Exception e)
            {
                // Other failures are logged, the spinner is stopped and an error snack is shown.
                // Cancellation does neither.
                _viewModel.LogError("Failed to query", e);
                RunOnUiThread(() =>
                {
                    _refreshLayoutSwipe.Refreshing = false;
                    ShowUnexpectedErrorSnack();
                });
            }
        }

        /// <summary>
        /// Maps the tapped item to a field and order tuple. An unknown item is logged with its
        /// title and ignored. The new sort is stored and searched. The item's checked state is
        /// toggled only after that query finishes.
        /// </summary>
        private async Task UpdateSortOrder(IMenuItem sortMenuItem)
        {
            var sortOrdering = SortMenuHelper.GetSortOrderingBySortMenuItem(sortMenuItem);

            if (sortOrdering == null)
            {
                _viewModel.LogError($"Unexpected sort order item: {sortMenuItem.TitleFormatted}", null);
                
                return;
            }

            _stateParcelable.SortField = sortOrdering.Item1;
            _stateParcelable.SortOrder = sortOrdering.Item2;

            await Query(
                _autoCompleteTextViewSearch.Text,
                _stateParcelable.SortField,
                _stateParcelable.SortOrder,
                false
            );
            
            RunOnUiThread(() => sortMenuItem.SetChecked(!sortMenuItem.IsChecked));
        }

        /// <summary>
        /// A vertical linear list backed by the shared search adapter.
        /// </summary>
        private void ConfigureRecyclerView()
        {
            _recyclerViewSearch.SetLayoutManager(new LinearLayoutManager(this));
            _recyclerViewSearch.SetAdapter(_adapterSearch);
        }

        /// <summary>
        /// Hides ads when the remove-ads product is owned, and shows them otherwise. It runs on
        /// every resume.
        /// </summary>
        private async Task ConfigureAds()
        {
            if (await _viewModel.HasPurchasedRemoveAdsProduct())
            {
                DisableAds();
            }
            else
            {
                EnableAds();
            }
        }

        /// <summary>
        /// Clears the banner and hides the purchase button on the UI thread.
        /// </summary>
        private void DisableAds()
        {
            RunOnUiThread(() =>
            {
                _frameLayoutBannerContainer.RemoveAllViews();
                _fabPurchase.Visibility = ViewStates.Gone;
            });
        }

        /// <summary>
        /// The AdView is built on the calling thread, then loaded and inserted on the UI thread.
        /// RemoveAllViews first keeps just one banner in the container across repeated resumes.
        /// </summary>
        private void EnableAds()
        {
            var bannerAdView = new AdView(this)
            {
                AdSize = AdSize.SmartBanner,
                AdUnitId = _viewModel.GetAdBannerUnitId()
            };
            
            RunOnUiThread(() =>
            {
                _fabPurchase.Visibility = ViewStates.Visible;
                bannerAdView.LoadAd(_viewModel.GetAdRequest());
                _frameLayoutBannerContainer.RemoveAllViews();
                _frameLayoutBannerContainer.AddView(bannerAdView);
            });
        }

        /// <summary>
        /// The purchase button is disabled while the purchase runs so repeat taps can't start a
        /// second one. The finally block re-enables it. A false result and
        /// InAppBillingPurchaseException both show the failure snack.
        /// </summary>
        private async Task OnPurchaseAdRemovalClicked()
        {
            _viewModel.LogSearchRemoveAdsButtonTapped();

            RunOnUiThread(() => _fabPurchase.Enabled = false);

            try
            {
                if (await _viewModel.PurchaseRemoveAdsProduct())
                {
                    RunOnUiThread(() =>
                    {
                        _coordinatorLayoutSearch.ShowSnack(
                            GetString(Resource.String.settings_dialog_purchase_succeeded),
                            this.GetThemeAttributeSnackSuccess(), 
                            this.GetThemeAttributeSnackTextColor()
                        );
                    });
                }
                else
                {
                    ShowPurchaseFailedSnack();
                }
            }
            catch (InAppBillingPurchaseException)
            {
                ShowPurchaseFailedSnack();
            }
            finally
            {
                RunOnUiThread(() => _fabPurchase.Enabled = true);
            }
        }

        /// <summary>
        /// Called from inside RunOnUiThread in Query, so it shows the snack directly.
        /// </summary>
        private void ShowUnexpectedErrorSnack()
        {
            _coordinatorLayoutSearch.ShowSnack(
                GetString(Resource.String.unexpected_error_please_try_again),
                this.GetThemeAttributeSnackError(),
                this.GetThemeAttributeSnackTextColor()
            );
        }

        /// <summary>
        /// Called from the download click handler, so it shows the snack directly.
        /// </summary>
        private void ShowActivityNotFoundSnack()
        {
            _coordinatorLayoutSearch.ShowSnack(
                GetString(Resource.String.unable_to_find_app_to_handle_magnet_uri),
                this.GetThemeAttributeSnackError(),
                this.GetThemeAttributeSnackTextColor()
            );
        }

        /// <summary>
        /// Marshals to the UI thread itself because it is called from the background purchase task.
        /// </summary>
        private void ShowPurchaseFailedSnack()
        {
            RunOnUiThread(() =>
            {
                _coordinatorLayoutSearch.ShowSnack(
                    GetString(Resource.String.settings_dialog_purchase_failed),
                    this.GetThemeAttributeSnackError(),
                    this.GetThemeAttributeSnackTextColor()
                );
            });
        }

        /// <summary>
        /// Goes through RunOnUiThread, so it works from any thread.
        /// </summary>
        private void ShowSettingsSavedSnack()
        {
            RunOnUiThread(() =>
            {
                _coordinatorLayoutSearch.ShowSnack(
                    GetString(Resource.String.settings_saved),
                    this.GetThemeAttributeSnackSuccess(),
                    this.GetThemeAttributeSnackTextColor(),
                    Snackbar.LengthShort
                );
            });
        }
    }
}
