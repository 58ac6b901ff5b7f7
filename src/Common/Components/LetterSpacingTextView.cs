/*
 * Gives a text view wider letter gaps by putting a scaled no-break space (U+00A0) after every
 * character but the last. Each text change passes through the SetText override, which keeps an
 * unspaced copy for the Text getter and for later Spacing changes, then has ApplySpacing write the
 * spaced or plain form through base.SetText. Only the constructor taking a context and an
 * attribute set reads lst_letterSpacing and re-spaces the XML text; the others start with spacing
 * 0.
 */
using System.Collections;
using System.Linq.Expressions;
using System.Text.RegularExpressions;
using Android.Content;
using Android.Content.Res;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Text;
using Android.Text.Style;
using Android.Util;
using Android.Widget;
using Java.Lang;
using String = Java.Lang.String;

namespace ShrimpleSearch.Common.Components
{
    public sealed class LetterSpacingTextView : AppCompatTextView
    {
        /// <summary>
        /// A spacing within one millionth of zero is treated as none.
        /// </summary>
        private const float ComparisonToleranceSpacing = 0.000001f;
        private const char ScalableCharacter = '\u00A0';

        private ICharSequence _nonSpacedCharSequence = new String(string.Empty);
        private float _spacing;

        public float Spacing
        {
            get => _spacing;
            set
            {
                _spacing = value;
                ApplySpacing(_nonSpacedCharSequence, _spacing);
            }
        }

        public string Text
        {
            get => _nonSpacedCharSequence?.ToString();
            // A write reaches the SetText override through base.Text; a read returns the stored
            // unspaced copy.
            set => base.Text = value;
        }

        public LetterSpacingTextView(System.IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference,
            transfer)
        {
            Expression.Empty();
        }

        public LetterSpacingTextView(Context context) : base(context)
        {
            Expression.Empty();
        }

        public LetterSpacingTextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            ReadStyleAttributes(context, attrs);
            // The XML text was applied during base construction, before the spacing was known, so
            // it is taken again from base.Text and re-spaced.
            _nonSpacedCharSequence = new String(base.Text);
            ApplySpacing(_nonSpacedCharSequence, _spacing);
            Invalidate();
        }

        public LetterSpacingTextView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs,
            defStyleAttr)
        {
            // Reads no attributes, so unlike the two-argument constructor it leaves spacing at 0
            // even if the XML sets lst_letterSpacing.
            Expression.Empty();
        }

        public override void SetText(ICharSequence text, BufferType type)
        {
            // The copy is taken before ApplySpacing adds spacers, so Text and later Spacing
            // changes see the text as it was set.
            _nonSpacedCharSequence = new String(text?.ToString());
            ApplySpacing(_nonSpacedCharSequence, _spacing);
        }

        private static string InsertSpacerCharactersInString(ICharSequence text)
        {
            var textString = text?.ToString() ?? string.Empty;

            return Regex.Replace(textString, ".{1}(?!$)", $"$0{ScalableCharacter}");
        }

        private void ReadStyleAttributes(Context context, IAttributeSet attributeSet)
        {
            var styleAttributes = context.ObtainStyledAttributes(attributeSet,
                Resource.Styleable.LetterSpacingTextView, 0, 0);

            _spacing = styleAttributes.GetFloat(Resource.Styleable.LetterSpacingTextView_lst_letterSpacing, 0);
            // Recycled as soon as the single value has been read.
            styleAttributes.Recycle();
        }

        private static SpannableString ScaleSpacerCharactersInString(string spacerText, float spacing)
        {
            var result = new SpannableString(spacerText);

            if (spacerText.Length <= 1)
            {
                return result;
            }

            for (var i = 1; i < spacerText.Length; i++)
            {
                if (spacerText[i] != ScalableCharacter)
                {
                    continue;
                }

                // Spacing 4 gives a scale of (4 + 1) / 10 = 0.5, half the width of a normal
                // no-break space.
                result.SetSpan(new ScaleXSpan((spacing + 1) / 10), i, i + 1, SpanTypes.ExclusiveExclusive);
            }

            return result;
        }

        private static bool ShouldApplySpacing(IEnumerable text, float spacing)
        {
            // Negative spacings count too, since only the absolute value is compared with the
            // tolerance.
            return text != null && System.Math.Abs(spacing) > ComparisonToleranceSpacing;
        }

        private void ApplySpacing(ICharSequence text, float spacing)
        {
            if (!ShouldApplySpacing(text, spacing))
            {
                base.SetText(text, BufferType.Normal);
                return;
            }

            // The Spannable buffer type keeps the scale spans on the displayed text.
            base.SetText(ScaleSpacerCharactersInString(InsertSpacerCharactersInString(text), spacing),
                BufferType.Spannable);
        }
    }
}
