/*
 * Draws a divider under each visible RecyclerView row. Each row gets bottom spacing equal to the
 * drawable's intrinsic height, and OnDraw paints the drawable into that gap across the list's
 * width, inside its start and end padding.
 */
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Views;

namespace SelneVio.Android.HomeView.HomeStatus
{
    class VerticalSpaceItemDecoration : RecyclerView.ItemDecoration
    {
        private readonly Drawable _mDivider;

        public VerticalSpaceItemDecoration(Drawable divider)
        {
            _mDivider = divider;
        }

        public override void GetItemOffsets(Rect outRect, View view, RecyclerView parent, RecyclerView.State state)
        {
            // A drawable with no intrinsic height reports -1 here, for example a plain
            // ColorDrawable.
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

                // JavaCast is needed because LayoutParameters is exposed as the base
                // ViewGroup.LayoutParams type.
                var param = child.LayoutParameters.JavaCast<RecyclerView.LayoutParams>();
                // Example: a row bottom at 200 px, a bottom margin of 8 and a 2 px divider give
                // bounds from 208 to 210.
                int top = child.Bottom + param.BottomMargin;
                int bottom = top + _mDivider.IntrinsicHeight;

                _mDivider.SetBounds(left, top, right, bottom);
                _mDivider.Draw(canvas);
            }
        }
    }
}
