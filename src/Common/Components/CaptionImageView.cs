/*
 * Builds a vertical stack of an image over two caption lines, all configured from the
 * CaptionImageView XML attributes. The constructors that receive an attribute set call Init, which
 * opens the styled attributes once and hands them to three factory methods. Those methods build
 * the children through small static getters; Init then recycles the attributes and adds the
 * children top to bottom. The image has a layout weight of 1 and the captions 0, so any extra
 * height goes to the image. Setting Visibility also passes the same value to the
 * SetVisibilityOfAllChildren extension.
 */
using System.Linq.Expressions;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;
using ShrimpleSearch.Common.Extensions;
using Orientation = Android.Widget.Orientation;

namespace ShrimpleSearch.Common.Components
{
    public class CaptionImageView : LinearLayout
    {
        public override ViewStates Visibility
        {
            get => base.Visibility;
            set
            {
                // The view's own visibility is set first, then the same value goes to the
                // children.
                base.Visibility = value;
                this.SetVisibilityOfAllChildren(value);
            }
        }

        /// <summary>
        /// Init recycles the TypedArray once the children are built from it.
        /// </summary>
        private static TypedArray ReadStyleAttributes(Context context, IAttributeSet attributeSet)
        {
            // Both default-style arguments are 0, so values come only from the view's XML
            // (including its style attribute) and the theme; the defStyleAttr and defStyleRes
            // given to the longer constructors do not affect these attributes.
            var styleAttributes = context
                .ObtainStyledAttributes(attributeSet, Resource.Styleable.CaptionImageView, 0, 0);

            return styleAttributes;
        }

        private static int GetImageResource(TypedArray styleAttributes)
        {
            // Returns 0 when civ_imageSrc is absent, and that 0 is passed straight to
            // SetImageResource.
            var resource = styleAttributes.GetResourceId(Resource.Styleable.CaptionImageView_civ_imageSrc, 0);

            return resource;
        }

        private static float GetDrawableMarginBottom(TypedArray styleAttributes)
        {
            // GetDimensionPixelSize converts the dimension to whole pixels (8dp at density 2.0
            // gives 16). The caller casts the float back to int, so nothing is lost, and the value
            // is used as the image's bottom margin.
            var margin = styleAttributes
                .GetDimensionPixelSize(Resource.Styleable.CaptionImageView_civ_drawablePaddingBottom, 0);

            return margin;
        }

        private static Color GetPrimaryTextColor(TypedArray styleAttributes)
        {
            // Black when the attribute is absent; the secondary caption color uses the same
            // default.
            var color = styleAttributes.GetColor(
                Resource.Styleable.CaptionImageView_civ_primaryCaptionTextColor, (int) Color.Black);

            return color;
        }

        private static string GetPrimaryText(TypedArray styleAttributes)
        {
            // GetString yields null when the attribute is absent.
            var text = styleAttributes.GetString(Resource.Styleable.CaptionImageView_civ_primaryCaptionText);

            return text;
        }

        private static Typeface GetPrimaryFontFamily(Context context, TypedArray styleAttributes)
        {
            // Font lookup goes to the CompatGetTypeface extension together with the attribute
            // index.
            var color = context
                .CompatGetTypeface(styleAttributes, Resource.Styleable.CaptionImageView_civ_primaryCaptionFontFamily);

            return color;
        }

        private static float GetPrimaryLetterSpacing(TypedArray styleAttributes)
        {
            // A raw float defaulting to 0; it is later assigned to the platform LetterSpacing,
            // which counts in ems, so 0.1 adds a tenth of the text size between letters.
            var spacing = styleAttributes
                .GetFloat(Resource.Styleable.CaptionImageView_civ_primaryCaptionLetterSpacing, 0);

            return spacing;
        }

        private static float GetPrimaryTextSize(TypedArray styleAttributes)
        {
            // Already in pixels; the caller sets it with the Px unit so it is not scaled a second
            // time.
            var size = styleAttributes
                .GetDimensionPixelSize(Resource.Styleable.CaptionImageView_civ_primaryCaptionTextSize, 0);

            return size;
        }

        private static float GetPrimaryTextBottomMargin(TypedArray styleAttributes)
        {
            var margin = styleAttributes
                .GetDimensionPixelSize(Resource.Styleable.CaptionImageView_civ_primaryCaptionBottomMargin, 0);

            return margin;
        }

        private static Color GetSecondaryTextColor(TypedArray styleAttributes)
        {
            var color = styleAttributes.GetColor(Resource.Styleable.CaptionImageView_civ_secondaryCaptionTextColor,
                (int) Color.Black);

            return color;
        }

        private static float GetSecondaryLetterSpacing(TypedArray styleAttributes)
        {
            var spacing = styleAttributes
                .GetFloat(Resource.Styleable.CaptionImageView_civ_secondaryCaptionLetterSpacing, 0);

            return spacing;
        }

        private static float GetSecondaryTextSize(TypedArray styleAttributes)
        {
            var size = styleAttributes
                .GetDimensionPixelSize(Resource.Styleable.CaptionImageView_civ_secondaryCaptionTextSize, 0);

            return size;
        }

        private static float GetSecondaryTextHorizontalPadding(TypedArray styleAttributes)
        {
            var padding = styleAttributes
                .GetDimensionPixelSize(Resource.Styleable.CaptionImageView_civ_secondaryCaptionHorizontalMargins, 0);

            return padding;
        }

        private static Typeface GetSecondaryFontFamily(Context context, TypedArray styleAttributes)
        {
            var color = context
                .CompatGetTypeface(styleAttributes, Resource.Styleable.CaptionImageView_civ_secondaryCaptionFontFamily);

            return color;
        }

        private static string GetSecondaryText(TypedArray styleAttributes)
        {
            var text = styleAttributes.GetString(Resource.Styleable.CaptionImageView_civ_secondaryCaptionText);

            return text;
        }

        private static float GetPrimaryTextLineSpacing(TypedArray styleAttributes)
        {
            // A line-height multiplier; the default of 1.0 keeps the font's normal line height.
            var multiplier =
                styleAttributes.GetFloat(Resource.Styleable.CaptionImageView_civ_primaryCaptionLineSpacing,
                    defValue: 1.0f);

            return multiplier;
        }

        private static float GetSecondaryTextLineSpacing(TypedArray styleAttributes)
        {
            var multiplier =
                styleAttributes.GetFloat(Resource.Styleable.CaptionImageView_civ_secondaryCaptionLineSpacing,
                    defValue: 1.0f);

            return multiplier;
        }

        /// <summary>
        /// Used by the runtime to wrap an existing Java instance; it builds no children.
        /// </summary>
        protected CaptionImageView(System.IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference,
            transfer)
        {
            Expression.Empty();
        }

        public CaptionImageView(Context context) : base(context)
        {
            // Takes no attribute set and does not call Init, so an instance made this way has no
            // image or captions.
            Expression.Empty();
        }

        public CaptionImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            // Only the constructors given an attribute set build the children, since every child
            // is configured from those attributes.
            Init(context, attrs);
        }

        public CaptionImageView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs,
            defStyleAttr)
        {
            Init(context, attrs);
        }

        public CaptionImageView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context,
            attrs, defStyleAttr, defStyleRes)
        {
            Init(context, attrs);
        }

        private void Init(Context context, IAttributeSet attrs)
        {
            var styleAttributes = ReadStyleAttributes(context, attrs);
            var image = CreateImageView(context, styleAttributes, attrs);
            var primaryTextView = CreatePrimaryCaptionTextView(context, styleAttributes);
            var secondaryTextView = CreateSecondaryCaptionTextView(context, styleAttributes);
            // No getter may run after this call; reading a new styled value means doing it above
            // this line.
            styleAttributes.Recycle();

            // Vertical orientation together with the add order below puts the image on top, then
            // the primary caption, then the secondary caption.
            Orientation = Orientation.Vertical;
            AddView(image);
            AddView(primaryTextView);
            AddView(secondaryTextView);
        }

        private static AppCompatImageView CreateImageView(Context context, TypedArray styleAttributes,
            IAttributeSet attributeSet)
        {
            // In a vertical layout a weight of 1 hands all leftover height to the image, while
            // both captions have weight 0 and keep their wrapped height.
            var layoutParams = new LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent)
            {
                Weight = 1.0f
            };
            layoutParams.SetMargins(0, 0, 0, (int) GetDrawableMarginBottom(styleAttributes));

            // The layout's attribute set is passed on, so image attributes written on the
            // CaptionImageView element, such as a scale type, also apply to this inner image.
            var image = new AppCompatImageView(context, attributeSet)
            {
                Id = GenerateViewId(),
                LayoutParameters = layoutParams
            };

            // Called after construction, so civ_imageSrc replaces any image the attribute set gave
            // the view.
            image.SetImageResource(GetImageResource(styleAttributes));

            return image;
        }

        private static AppCompatTextView CreatePrimaryCaptionTextView(Context context, TypedArray styleAttributes)
        {
            var layoutParams = new LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent)
            {
                Weight = 0.0f
            };

            // Only a bottom margin is set, which separates the primary caption from the secondary
            // one.
            layoutParams.SetMargins(0, 0, 0, (int) GetPrimaryTextBottomMargin(styleAttributes));

            // Built with the context only, so its own Spacing stays 0 and the spacer mechanism is
            // off; the LetterSpacing set here is the platform TextView property, not Spacing.
            var textView = new LetterSpacingTextView(context)
            {
                Id = GenerateViewId(),
                Text = GetPrimaryText(styleAttributes),
                LetterSpacing = GetPrimaryLetterSpacing(styleAttributes),
                TextAlignment = TextAlignment.Center,
                Typeface = GetPrimaryFontFamily(context, styleAttributes),
                LayoutParameters = layoutParams
            };

            // Extra spacing is 0, so only the multiplier changes the line height: 1.5 gives lines
            // one and a half times the normal height.
            textView.SetLineSpacing(0, GetPrimaryTextLineSpacing(styleAttributes));
            // The size is already in pixels, so the Px unit keeps it as is: a 14sp attribute at a
            // scaled density of 3 arrives as 42 and shows at 42px, whereas the default sp unit
            // would turn 42 into 126px.
            textView.SetTextSize(ComplexUnitType.Px, GetPrimaryTextSize(styleAttributes));
            textView.SetTextColor(GetPrimaryTextColor(styleAttributes));

            return textView;
        }

        private static AppCompatTextView CreateSecondaryCaptionTextView(Context context, TypedArray styleAttributes)
        {
            var layoutParams = new LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent)
            {
                Weight = 0.0f
            };
            // The same value becomes the left and right margins, and the secondary caption gets no
            // vertical margins.
            var providerTextHorizontalMargins = (int) GetSecondaryTextHorizontalPadding(styleAttributes);
            layoutParams.SetMargins(providerTextHorizontalMargins, 0, providerTextHorizontalMargins, 0);

            var textView = new LetterSpacingTextView(context)
            {
                Id = GenerateViewId(),
                Text = GetSecondaryText(styleAttributes),
                LetterSpacing = GetSecondaryLetterSpacing(styleAttributes),
                TextAlignment = TextAlignment.Center,
                Typeface = GetSecondaryFontFamily(context, styleAttributes),
                LayoutParameters = layoutParams
            };

            textView.SetLineSpacing(0, GetSecondaryTextLineSpacing(styleAttributes));
            textView.SetTextSize(ComplexUnitType.Px, GetSecondaryTextSize(styleAttributes));
            textView.SetTextColor(GetSecondaryTextColor(styleAttributes));

            return textView;
        }
    }
}
