/*
 * Adds the same fixed margin around every item of a RecyclerView.
 */
using Android.Graphics;
using Android.Support.V7.Widget;
using Android.Views;

namespace ShrimpleSearch.Common.ItemDecorators
{
    public sealed class MarginItemDecorator : RecyclerView.ItemDecoration
    {
        private readonly Rect _rectMargin;

        public MarginItemDecorator(int top = 0, int left = 0, int right = 0, int bottom = 0)
        {
            // Rect takes left, top, right, bottom, a different order from this constructor's
            // parameters; neighbouring items are separated by one item's bottom plus the next
            // item's top.
            _rectMargin = new Rect(left, top, right, bottom);
        }

        public override void GetItemOffsets(Rect outRect, View view, RecyclerView parent, RecyclerView.State state)
        {
            outRect.Left = _rectMargin.Left;
            outRect.Top = _rectMargin.Top;
            outRect.Right = _rectMargin.Right;
            outRect.Bottom = _rectMargin.Bottom;
        }
    }
}
