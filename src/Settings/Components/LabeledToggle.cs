/*
 * A vertical compound view that pairs a title TextView with a SwitchCompat. The XML constructors
 * read the title attribute before inflating. OnFinishInflate then binds the two children, forwards
 * the switch's CheckedChange through OnCheckChanged and writes the stored title into the label.
 */
using Android.Content;
using Android.Util;
using Android.Widget;
using Android.Support.V7.Widget;
using System;

namespace ShrimpleSearch.Settings.Components
{
    public class LabeledToggle : LinearLayout
    {
        private SwitchCompat _switch;
        private TextView _textViewTitle;

        private string _title;

        /// <summary>
        /// Raised from the switch's own CheckedChange, so it fires for changes made through
        /// Configure(bool) as well as for taps.
        /// </summary>
        public event EventHandler<CompoundButton.CheckedChangeEventArgs> OnCheckChanged;

        public bool IsChecked => _switch.Checked;


        protected LabeledToggle(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }
        /// <summary>
        /// Built in code, no inflater calls OnFinishInflate, so it is called here once the children
        /// are added.
        /// </summary>
        public LabeledToggle(Context context) : base(context) { Inflate(context); OnFinishInflate(); }
        public LabeledToggle(Context context, IAttributeSet attrs) : base(context, attrs) { ReadStyleAttributes(context, attrs); Inflate(context); }
        public LabeledToggle(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { ReadStyleAttributes(context, attrs); Inflate(context); }
        public LabeledToggle(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { ReadStyleAttributes(context, attrs); Inflate(context); }


        private void Inflate(Context context) => Android.Views.View.Inflate(context, Resource.Layout.LabeledToggle, this);

        private void ReadStyleAttributes(Context context, IAttributeSet attributeSet)
        {
            // Both default-style arguments are passed as 0, so the defStyleAttr and defStyleRes
            // given to the constructors play no part in reading the title.
            var styleAttributes = context.ObtainStyledAttributes(attributeSet, Resource.Styleable.LabeledToggle, 0, 0);

            _title = styleAttributes.GetString(Resource.Styleable.LabeledToggle_title);
            // The typed array is recycled once the string has been copied out, and it must not be
            // used afterwards.
            styleAttributes.Recycle();
        }

        protected override void OnFinishInflate()
        {
            base.OnFinishInflate();

            Orientation = Orientation.Vertical;

            BindViewComponents();

            SubscribeToViewComponents();

            // Runs after binding so the label exists. With the Context-only constructor no
            // attributes are read, so the title stays null.
            _textViewTitle.Text = _title;
        }

        void SubscribeToViewComponents()
        {
            _switch.CheckedChange += (sender, args) => OnCheckChanged?.Invoke(sender, args);
        }

        void BindViewComponents()
        {
            _switch = FindViewById<SwitchCompat>(Resource.Id.labeled_toggle_switch);
            _textViewTitle = FindViewById<TextView>(Resource.Id.labeled_toggle_title);
        }

        /// <summary>
        /// Sets the label and whether the switch accepts input; it leaves the checked state
        /// unchanged.
        /// </summary>
        public void Configure(string title, bool isEnabled)
        {
            _textViewTitle.Text = title;
            _switch.Enabled = isEnabled;
        }

        /// <summary>
        /// Sets the checked state, unlike the overload above, which sets Enabled.
        /// </summary>
        public void Configure(bool isEnabled) => _switch.Checked = isEnabled;
    }
}
