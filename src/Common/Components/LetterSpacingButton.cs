/*
 * Widens the gaps between letters of a button's text. A no-break space (U+00A0) goes after every
 * character but the last, and a ScaleXSpan stretches or shrinks each of those spacers. The text as
 * set is kept unspaced in _nonSpacedCharSequence, so the Text getter returns it and a later
 * Spacing change rebuilds the display from it instead of spacing text that already has spacers.
 * Every text change reaches the SetText override, which stores the copy and calls ApplySpacing;
 * ApplySpacing writes through base.SetText, so the override is not re-entered. The spacing comes
 * from the lst_letterSpacing attribute or the Spacing setter.
 */
using System;
using System.Collections;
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
using Exception = System.Exception;
using Math = System.Math;
using String = Java.Lang.String;

namespace ShrimpleSearch.Common.Components
{
    public sealed class LetterSpacingButton : AppCompatButton
    {
        /// <summary>
        /// A spacing within one millionth of zero counts as zero and shows the text unchanged.
        /// </summary>
        private const float ComparisonToleranceSpacing = 1e-06f;
        private const char ScalableCharacter = '\u00A0';

        /// <summary>
        /// Starts as an empty string, so setting Spacing before any text applies it to empty text.
        /// </summary>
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
            get => _nonSpacedCharSequence.ToString();
            // A write goes through base.Text, which reaches the SetText override and so updates
            // the stored copy and the display. A read returns the unspaced copy, not the displayed
            // text with its spacers.
            set => base.Text = value;
        }

        private LetterSpacingButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
        
        /// <summary>
        /// Reads no attributes, so spacing stays 0 until Spacing is set.
        /// </summary>
        public LetterSpacingButton(Context context) : base(context)
        {
        }

        public LetterSpacingButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Init(context, attrs);
        }

        public LetterSpacingButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Init(context, attrs);
        }

        private void Init(Context context, IAttributeSet attrs)
        {
            ReadStyleAttributes(context, attrs);
            // Base construction applied any XML text before _spacing was read, so the text is
            // taken again from base.Text and re-spaced now that the spacing is known.
            _nonSpacedCharSequence = new String(base.Text);
            ApplySpacing(_nonSpacedCharSequence, _spacing);
            Invalidate();
        }

        public override void SetText(ICharSequence text, BufferType type)
        {
            // Keeps the unspaced copy before the spacers go in; a null text is kept as empty.
            _nonSpacedCharSequence = new String(text?.ToString() ?? string.Empty);
            ApplySpacing(_nonSpacedCharSequence, _spacing);
        }

        private void ReadStyleAttributes(Context context, IAttributeSet attributeSet)
        {
            var styleAttributes = context.ObtainStyledAttributes(attributeSet,
                Resource.Styleable.LetterSpacingTextView, 0, 0);

            _spacing = styleAttributes.GetFloat(Resource.Styleable.LetterSpacingTextView_lst_letterSpacing, 0);
            styleAttributes.Recycle();
        }

        private static bool ShouldApplySpacing(IEnumerable text, float spacing)
        {
            // A null text or a spacing within the tolerance sends ApplySpacing down the plain
            // path; negative spacings still count, since the absolute value is compared.
            return text != null && Math.Abs(spacing) > ComparisonToleranceSpacing;
        }

        private static SpannableString ScaleSpacerCharactersInString(string spacerText, float spacing)
        {
            var result = new SpannableString(spacerText);

            // Text of zero or one character has no spacers, so it is returned without spans.
            if (spacerText.Length <= 1)
            {
                return result;
            }

            // Each spacer character is scaled where it sits: "abc" becomes "a_b_c" with spacers at
            // 1 and 3, and a line break shifts the ones after it.
            for (var i = 1; i < spacerText.Length; i++)
            {
                if (spacerText[i] != ScalableCharacter)
                {
                    continue;
                }

                // The scale is (spacing + 1) / 10 of a normal no-break space: spacing 0.5 gives
                // 0.15, spacing 9 gives 1.0 (a full space), and spacing -1 gives 0, which closes
                // the gap.
                result.SetSpan(new ScaleXSpan((spacing + 1) / 10), i, i + 1, SpanTypes.ExclusiveExclusive);
            }

            return result;
        }

        private static string InsertSpacerCharactersInString(ICharSequence text)
        {
            var textString = text?.ToString() ?? string.Empty;

            return Regex.Replace(textString, ".{1}(?!$)", $"$0{ScalableCharacter}");
        }

        private void ApplySpacing(ICharSequence text, float spacing)
        {
            if (!ShouldApplySpacing(text, spacing))
            {
                // The plain path shows the text as a normal buffer with no spans.
                base.SetText(text, BufferType.Normal);
                return;
            }

            // Spacers are inserted and then scaled, and the Spannable buffer type keeps the scale
            // spans attached.
            base.SetText(ScaleSpacerCharactersInString(InsertSpacerCharactersInString(text), spacing),
                BufferType.Spannable);
        }
    }
}
