/*
 * Groups six LabeledToggle switches, one per indexer, into a vertical compound view that inflates
 * its own layout into itself. OnFinishInflate finds the toggles by id. After that, Configure turns
 * a list of enabled indexers into switch states, and GetEnabledIndexers reads the states back into
 * a list. Both methods need OnFinishInflate to have run first, or the toggle fields are still
 * null.
 */
using Android.Content;
using Android.Util;
using Android.Widget;
using Sweater.Core.Constants;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ShrimpleSearch.Settings.Components
{
    public class IndexerToggles : LinearLayout
    {
        LabeledToggle _labelToggleThePirateBay;
        LabeledToggle _labelToggleRarbg;
        LabeledToggle _labelToggleLeetx;
        LabeledToggle _labelToggleZooqle;
        LabeledToggle _labelToggleNyaa;
        LabeledToggle _labelToggleLimeTorrents;

        /// <summary>
        /// Used by the Android runtime when it wraps an existing Java instance; it does not inflate
        /// the layout.
        /// </summary>
        protected IndexerToggles(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public IndexerToggles(Context context) : base(context) => Inflate(context);
        public IndexerToggles(Context context, IAttributeSet attrs) : base(context, attrs) => Inflate(context);
        public IndexerToggles(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) => Inflate(context);
        public IndexerToggles(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) => Inflate(context);

        /// <summary>
        /// Passing this as the root attaches the layout's children directly to this LinearLayout.
        /// </summary>
        private void Inflate(Context context) => Android.Views.View.Inflate(context, Resource.Layout.IndexerToggles, this);

        protected override void OnFinishInflate()
        {
            base.OnFinishInflate();

            Orientation = Orientation.Vertical;

            BindViewComponents();
        }

        void BindViewComponents()
        {
            _labelToggleThePirateBay = FindViewById<LabeledToggle>(Resource.Id.settings_label_toggle_thepiratebay_indexer);
            _labelToggleRarbg = FindViewById<LabeledToggle>(Resource.Id.settings_label_toggle_rarbg_indexer);
            _labelToggleLeetx = FindViewById<LabeledToggle>(Resource.Id.settings_label_toggle_leetx_indexer);
            _labelToggleZooqle = FindViewById<LabeledToggle>(Resource.Id.settings_label_toggle_zooqle_indexer);
            _labelToggleNyaa = FindViewById<LabeledToggle>(Resource.Id.settings_label_toggle_nyaa_indexer);
            _labelToggleLimeTorrents = FindViewById<LabeledToggle>(Resource.Id.settings_label_toggle_limetorrents_indexer);
        }



        /// <summary>
        /// Only membership counts: the order and any duplicates in the list are ignored. An indexer
        /// missing from the list has its switch turned off, so an empty list turns all six off. A
        /// null list throws on the first Contains.
        /// </summary>
        public void Configure(List<Indexer> enabledIndexers)
        {
            _labelToggleThePirateBay.Configure(enabledIndexers.Contains(Indexer.ThePirateBay));
            _labelToggleRarbg.Configure(enabledIndexers.Contains(Indexer.Rarbg));
            _labelToggleLeetx.Configure(enabledIndexers.Contains(Indexer.LeetX));
            _labelToggleZooqle.Configure(enabledIndexers.Contains(Indexer.Zooqle));
            _labelToggleNyaa.Configure(enabledIndexers.Contains(Indexer.Nyaa));
            _labelToggleLimeTorrents.Configure(enabledIndexers.Contains(Indexer.LimeTorrents));
        }

        /// <summary>
        /// Builds the list in the fixed order of the toggles, not the order given to Configure. For
        /// example, Configure with [Nyaa, Rarbg] and no later taps reads back [Rarbg, Nyaa].
        /// </summary>
        public List<Indexer> GetEnabledIndexers()
        {
            var indexers = new List<Indexer>();


            if (_labelToggleThePirateBay.IsChecked) indexers.Add(Indexer.ThePirateBay);
            if (_labelToggleRarbg.IsChecked) indexers.Add(Indexer.Rarbg);
            if (_labelToggleLeetx.IsChecked) indexers.Add(Indexer.LeetX);
            if (_labelToggleZooqle.IsChecked) indexers.Add(Indexer.Zooqle);
            if (_labelToggleNyaa.IsChecked) indexers.Add(Indexer.Nyaa);
            if (_labelToggleLimeTorrents.IsChecked) indexers.Add(Indexer.LimeTorrents);

            return indexers;
        }
    }
}
