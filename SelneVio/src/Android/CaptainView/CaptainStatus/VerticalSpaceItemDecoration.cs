/*
 * Draws a divider drawable under each RecyclerView row. GetItemOffsets reserves a gap equal to the
 * drawable's intrinsic height below every item. OnDraw paints the drawable into that gap, spanning
 * the list's width inside its padding.
 */
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Views;

namespace SelneVio.Android.CaptainView.CaptainStatus
{
    internal class VerticalSpaceItemDecoration : RecyclerView.ItemDecoration
    {
        private readonly Drawable _mDivider;

        public VerticalSpaceItemDecoration(Drawable divider)
        {
            _mDivider = divider;
        }

        public override void GetItemOffsets(Rect outRect, View view, RecyclerView parent, RecyclerView.State state)
        {
            outRect.Bottom = _mDivider.IntrinsicHeight;
        }

        public override void OnDraw(Canvas canvas, RecyclerView parent, RecyclerView.State state)
        {
            int left = parent.PaddingStart;
            int right = parent.Width - parent.PaddingEnd;

            int childCount = parent.ChildCount;
            for (int i = 0; i < childCount; i++)
            {
                View child = parent.GetChildAt(i);
                RecyclerView.LayoutParams layoutParams = child.LayoutParameters.JavaCast<RecyclerView.LayoutParams>();
                // The divider starts below the child's bottom margin; with a bottom of 100, a
                // margin of 4 and a 2-pixel drawable, it fills 104 to 106.
                int top = child.Bottom + layoutParams.BottomMargin;
                int bottom = top + _mDivider.IntrinsicHeight;
                _mDivider.SetBounds(left, top, right, bottom);
                _mDivider.Draw(canvas);
            }
        }
    }
}
