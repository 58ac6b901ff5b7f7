/*
 * Runs the settings screen. It loads the user's settings, the cached query count and ad-removal
 * ownership from its view model, shows them, and returns the edited settings as the activity
 * result when it finishes. Work that calls the view model runs through Task.Run, and each view
 * update goes back through RunOnUiThread. _userSettings is the shared state: Configure fills it
 * from an explicit argument, the restored state or the view model, while ReadUserSettings rebuilds
 * settings from the widgets for rotation and the result intent. Views are bound in OnCreate,
 * before OnResume starts ads and Configure.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Gms.Ads;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using Autofac;
using Plugin.CurrentActivity;
using Plugin.InAppBilling;
using Plugin.InAppBilling.Abstractions;
using ShrimpleSearch.Common.Constants;
using ShrimpleSearch.Common.Extensions;
using ShrimpleSearch.Common.ItemDecorators;
using ShrimpleSearch.Models;
using ShrimpleSearch.Search.Activities;
using ShrimpleSearch.Settings.ViewModels;
using ShrimpleSearch.Settings.Components;
using AppCompatActivity = Android.Support.V7.App.AppCompatActivity;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace ShrimpleSearch.Settings.Activities
{
    /// <summary>
    /// Registered with the search screen as its parent. The result set on finishing carries the
    /// edited settings under ActivityResultUserSettings.
    /// </summary>
    [Activity(Label = "@string/settings", ParentActivity = typeof(SearchActivity))]
    public class SettingsActivity : AppCompatActivity
    {
        /// <summary>
        /// Extra key for the Parcelable UserSettings on the result intent. The caller reads the
        /// settings back with this same constant.
        /// </summary>
        public const string ActivityResultUserSettings = "result_user_settings";
        /// <summary>
        /// Bundle key for the settings read from the widgets at save time. They are restored into
        /// _userSettings.
        /// </summary>
        private const string BundleSettingsInstanceState = "bundle_settings_instance_state";
        /// <summary>
        /// Null until Configure or OnRestoreInstanceState sets it. Once it is non-null, Configure
        /// without an argument stops fetching from the view model, so restored edits survive
        /// recreation.
        /// </summary>
        private UserSettings _userSettings;
        private SettingsActivityViewModel _viewModel;
        private TextView _textViewCachedQueriesCount;
        private EditText _editTextCacheTimeout;
        private Button _buttonPurchaseAdRemoval;
        private Button _buttonClearCache;
        private Android.Support.Design.Widget.CoordinatorLayout _coordinatorLayoutSettings;
        private IndexerToggles _indexerToggles;
        private LinearLayout _linearLayoutRemoveAds;
        private LinearLayout _linearLayoutSettings;
        private Android.Support.Design.Widget.FloatingActionButton _fabClearPurchases;
        private readonly Adapters.ThemeOptionAdapter _optionAdapterThemeOption = new Adapters.ThemeOptionAdapter();
        private FrameLayout _frameLayoutBannerContainer;
        private Toolbar _toolbar;
        private Android.Support.V7.Widget.RecyclerView _recyclerViewTheme;
        private LabeledToggle _labeledToggleNoSeeders;

        protected override void OnCreate(Bundle bundle)
        {
            // The theme must be set before base.OnCreate and SetContentView so that inflated views
            // resolve their attributes against it.
            SetTheme(App.ThemeId);
            base.OnCreate(bundle);
            // Publishes this activity as the current one so plugins that need the foreground
            // activity, such as in-app billing, can find it.
            CrossCurrentActivity.Current.Activity = this;
            _viewModel = App.Container.Resolve<SettingsActivityViewModel>();
            SetContentView(Resource.Layout.activity_settings);
            SupportActionBar?.SetDefaultDisplayHomeAsUpEnabled(true);
            // The order matters: views are bound first because the recycler setup and the click
            // subscriptions dereference the bound fields.
            BindViewComponents();
            ConfigureRecyclerView();
            SubscribeToViewComponents();
            this.ConfigureSupportActionBar(_toolbar, Resource.Mipmap.ic_launcher_foreground, homeAsUpIndicatorResourceTint: this.GetGraphicsColorFromAttribute(Resource.Attribute.colorPrimaryVariant), homeAsUpEnabled: true, showHomeEnabled: true);
        }

        private void ConfigureRecyclerView()
        {
            _optionAdapterThemeOption.Configure(_viewModel.GetThemeOptions());
            // Horizontal with reverseLayout set to true, so the first theme option is laid out
            // from the end of the row.
            _recyclerViewTheme.SetLayoutManager(new Android.Support.V7.Widget.LinearLayoutManager(this, Android.Support.V7.Widget.LinearLayoutManager.Horizontal, true));
            _recyclerViewTheme.AddItemDecoration(new MarginItemDecorator(0, Resources.GetDimensionPixelSize(Resource.Dimension.item_spacing_small), 0, 0));
            _recyclerViewTheme.SetAdapter(_optionAdapterThemeOption);
        }

        protected override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            // Saves what the widgets show now rather than _userSettings, so edits not yet returned
            // survive rotation.
            outState.PutParcelable(BundleSettingsInstanceState, ReadUserSettings());
        }

        protected override void OnRestoreInstanceState(Bundle savedInstanceState)
        {
            base.OnRestoreInstanceState(savedInstanceState);
            // Android calls this after OnCreate and before OnResume, so the restored value is
            // already set when Configure checks _userSettings.
            _userSettings = (UserSettings)savedInstanceState.GetParcelable(BundleSettingsInstanceState);
        }

        public override void Finish()
        {
            // The result must be set before base.Finish. The toolbar home button reaches this
            // through FinishActivityWithAnimation.
            SetResult();
            base.Finish();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.settings, menu);

            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    FinishActivityWithAnimation();
                    return true;
                case Resource.Id.navSettingsReset:
                    // The reset runs on a pool thread, and the menu handler returns at once.
                    Task.Run(async () => await OnRefreshSettingsTapped());
                    return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        protected override void OnResume()
        {
            base.OnResume();
            
            // Runs on every resume, ads first and then Configure, on a pool thread. Returning from
            // another screen therefore refreshes ad ownership, the cached count and the remove-ads
            // section.
            Task.Run(async () =>
            {
                await ConfigureAds();
                await Configure();
            });
        }

        private async Task ConfigureAds()
        {
            // Ownership is queried again on each resume, so a purchase made in the meantime
            // removes the banner.
            if (await _viewModel.HasPurchasedRemoveAdsProduct())
                DisableAds();
            else
                EnableAds();
        }

        private void DisableAds()
        {
            // Clears the container, which also removes a banner added on an earlier resume.
            RunOnUiThread(() => { _frameLayoutBannerContainer.RemoveAllViews(); });
        }

        /// <summary>
        /// Each call replaces the banner view in the container with a new one.
        /// </summary>
        private void EnableAds()
        {
            // The view is created on the calling thread. Only loading it and swapping it into the
            // container run on the UI thread.
            var adView = new AdView(this)
            {
                AdSize = AdSize.SmartBanner,
                AdUnitId = _viewModel.GetAdBannerUnitId()
            };

            RunOnUiThread(() =>
            {
                adView.LoadAd(_viewModel.GetAdRequest());
                _frameLayoutBannerContainer.RemoveAllViews();
                _frameLayoutBannerContainer.AddView(adView);
            });
        }

        private async Task Configure(UserSettings userSettings = null)
        {
            try
            {
                // Settings come from the first available source: an explicit argument, then
                // settings already held (for example, restored after rotation), then a fresh load
                // from the view model. After rotation, Configure() keeps the restored values
                // instead of reloading them.
                _userSettings = userSettings ?? _userSettings ?? await _viewModel.GetUserSettings();
                var cachedQueryCount = await _viewModel.GetCachedQueryCount();
                // Ownership is checked separately from ConfigureAds so the purchase section is
                // hidden when the product is owned.
                var hasPurchasedAdRemovalProduct = await _viewModel.HasPurchaseRemoveAdsProduct();
                RunOnUiThread(() =>
                {
                    _optionAdapterThemeOption.SelectedThemeResourceId = _userSettings.ThemeId;
                    _linearLayoutRemoveAds.Visibility = hasPurchasedAdRemovalProduct ? ViewStates.Gone : ViewStates.Visible;
                    _textViewCachedQueriesCount.Text = cachedQueryCount.ToString();
                    _editTextCacheTimeout.Text = _userSettings.CacheTimespanMinutes.ToString();
                    _indexerToggles.Configure(_userSettings.EnabledIndexers);
                    // The settings block is made visible only after the widgets above it are
                    // filled.
                    _linearLayoutSettings.Visibility = ViewStates.Visible;
                    _labeledToggleNoSeeders.Configure(_userSettings.HideNoSeederResults);
                });
            }
            catch (Exception e)
            {
                // Failures while loading the three values end here: the widgets keep what they
                // showed before, and an error snack appears. Exceptions thrown inside the
                // UI-thread lambda are not caught by this handler.
                ShowUnexpectedErrorSnack();
            }
        }

        private void SubscribeToViewComponents()
        {
            // Each handler hands its work to a pool thread and returns at once. Any UI work inside
            // goes through RunOnUiThread.
            _buttonClearCache.Click += (s, e) => { Task.Run(async () => await OnClearCacheButtonClicked()); };
            _buttonPurchaseAdRemoval.Click += (s, e) => { Task.Run(async () => await OnPurchaseAdRemovalClicked()); };
            _fabClearPurchases.Click += (s, e) => { Task.Run(async () => await OnFabClearPurchasesClicked()); };
        }

        private async Task OnFabClearPurchasesClicked()
        {
            await _viewModel.ClearAllPurchases();
            // Configure runs after clearing so the remove-ads section shows again once the
            // purchase is gone.
            await Configure();
        }

        private void ShowPurchaseFailedSnack()
        {
            RunOnUiThread(()=>
            {
                _coordinatorLayoutSettings.ShowSnack(GetString(Resource.String.message_purchase_failed), this.GetThemeAttributeSnackError(), this.GetThemeAttributeSnackTextColor());
            });
        }

        private async Task OnPurchaseAdRemovalClicked()
        {
            _viewModel.LogSettingsRemoveAdsButtonTapped();
            // The button is disabled for the length of the purchase and re-enabled in finally,
            // whether the purchase succeeds, fails or throws.
            RunOnUiThread(() => _buttonPurchaseAdRemoval.Enabled = false);
            try
            {
                // False means no completed purchase, for example a failed connection or a purchase
                // that is not in the Purchased state.
                var purchasedSuccessful = await _viewModel.PurchaseRemoveAdsProduct();
                if (purchasedSuccessful)
                {
                    RunOnUiThread(() =>
                    {
                        _coordinatorLayoutSettings.ShowSnack(GetString(Resource.String.message_purchase_successful), this.GetThemeAttributeSnackSuccess(), this.GetThemeAttributeSnackTextColor());
                    });
                }
                else
                {
                    ShowPurchaseFailedSnack();
                }
            }
            catch (InAppBillingPurchaseException e)
            {
                // Purchase exceptions rethrown by billing show the same failure snack as a false
                // result.
                ShowPurchaseFailedSnack();
            }
            finally
            {
                RunOnUiThread(() => _buttonPurchaseAdRemoval.Enabled = true);
            }
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            try
            {
                // Passes the purchase flow's activity result back to the billing plugin.
                InAppBillingImplementation.HandleActivityResult(requestCode, resultCode, data);
            }
            catch (Exception e)
            {
                // Failures are logged and not rethrown, so a bad result does not crash the screen.
                _viewModel.LogError("Failed to make purchase", e);
            }
        }
        
        /// <summary>
        /// Builds settings from the widgets with fallbacks. No selected theme gives the default
        /// theme, and a timeout that does not parse as an int gives the default timeout. For
        /// example, "30" gives 30 minutes, while empty text, "1.5" or "99999999999" (too big for an
        /// int) give DefaultCacheTimespanMinutes. "-5" parses and is kept unchanged.
        /// </summary>
        private UserSettings ReadUserSettings()
        {
            return new UserSettings
            {
                ThemeId = _optionAdapterThemeOption.SelectedThemeResourceId ?? _viewModel.DefaultThemeResourceId,
                EnabledIndexers = _indexerToggles.GetEnabledIndexers(),
                CacheTimespanMinutes = Int32.TryParse(_editTextCacheTimeout.Text, out var cacheTime) ? cacheTime : _viewModel.DefaultCacheTimespanMinutes,
                HideNoSeederResults = _labeledToggleNoSeeders.IsChecked
            };
        }

        private async Task OnRefreshSettingsTapped()
        {
            _viewModel.LogSettingsResetEvent();
            // Configure without an argument shows the held _userSettings again and drops edits
            // made in the widgets. It fetches from the view model only when nothing is held.
            await Configure();
            RunOnUiThread(()=>
            {
                _coordinatorLayoutSettings.ShowSnack(GetString(Resource.String.message_settings_saved), this.GetThemeAttributeSnackSuccess(), this.GetThemeAttributeSnackTextColor(), -1);
            });
        }
        
        private void SetResult()
        {
            var intent = new Intent();
            // Reads the widgets at finish time, so the caller receives the current edits.
            intent.PutExtra(ActivityResultUserSettings, ReadUserSettings());
            SetResult(Result.Ok, intent);
        }

        private async Task OnClearCacheButtonClicked()
        {
            try
            {
                await _viewModel.LogCacheClearedEvent();
                await _viewModel.ClearCache();
                // Passes the widgets' current values so edits survive the refresh, while the
                // cached query count is read again after clearing.
                await Configure(ReadUserSettings());
                RunOnUiThread(()=>
                {
                    _coordinatorLayoutSettings.ShowSnack(GetString(Resource.String.message_cache_cleared), this.GetThemeAttributeSnackSuccess(), this.GetThemeAttributeSnackTextColor(), -1);
                });
            }
            catch (Exception e)
            {
                ShowUnexpectedErrorSnack();
            }
        }

        private void ShowUnexpectedErrorSnack()
        {
            RunOnUiThread(() =>
            {
                _coordinatorLayoutSettings.ShowSnack(GetString(Resource.String.message_unknown_error), this.GetThemeAttributeSnackError(), this.GetThemeAttributeSnackTextColor(), -1);
            });
        }

        private void BindViewComponents()
        {
            _toolbar = FindViewById<Toolbar>(Resource.Id.toolbarSettings);
            _linearLayoutSettings = FindViewById<LinearLayout>(Resource.Id.linearLayoutSettings);
            _coordinatorLayoutSettings = FindViewById<Android.Support.Design.Widget.CoordinatorLayout>(Resource.Id.coordinatorLayoutSettings);
            _linearLayoutRemoveAds = FindViewById<LinearLayout>(Resource.Id.linearLayoutRemoveAds);
            _textViewCachedQueriesCount = FindViewById<TextView>(Resource.Id.textViewCachedQueriesCount);
            _editTextCacheTimeout = FindViewById<EditText>(Resource.Id.editTextCacheTimeout);
            _buttonPurchaseAdRemoval = FindViewById<Button>(Resource.Id.buttonPurchaseAdRemoval);
            _buttonClearCache = FindViewById<Button>(Resource.Id.buttonClearCache);
            _indexerToggles = FindViewById<IndexerToggles>(Resource.Id.indexerToggles);
            _fabClearPurchases = FindViewById<Android.Support.Design.Widget.FloatingActionButton>(Resource.Id.fabClearPurchases);
            _frameLayoutBannerContainer = FindViewById<FrameLayout>(Resource.Id.frameLayoutBannerContainer);
            _recyclerViewTheme = FindViewById<Android.Support.V7.Widget.RecyclerView>(Resource.Id.recyclerViewTheme);
            _labeledToggleNoSeeders = FindViewById<LabeledToggle>(Resource.Id.toggleNoSeeders);
        }

        private void FinishActivityWithAnimation()
        {
            Finish();
            // Android applies a transition override only when it is called right after Finish, so
            // these two lines must stay in this order.
            OverridePendingTransition(Resource.Animation.do_nothing, Resource.Animation.activity_slide_out_bottom);
        }

        public override void OnBackPressed()
        {
            base.OnBackPressed();
            // Back presses use the same exit transition as the toolbar home button.
            OverridePendingTransition(Resource.Animation.do_nothing, Resource.Animation.activity_slide_out_bottom);
        }
    }
}
