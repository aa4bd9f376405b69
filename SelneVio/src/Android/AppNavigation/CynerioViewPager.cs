/*
 * A ViewPager that ignores all touch input, so pages change only when code sets CurrentItem, as
 * the navigation fragments do from their bottom bars.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Support.V4.View;

namespace SelneVio.Android.AppNavigation
{
    class CynerioViewPager : ViewPager
    {
        /// <summary>
        /// The runtime uses this constructor when wrapping an existing Java instance; the other two
        /// are for code and for layout inflation.
        /// </summary>
        public CynerioViewPager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public CynerioViewPager(Context context) : base(context)
        {
        }

        public CynerioViewPager(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            // Never allow swiping to switch between pages
            return false;
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            // Never allow swiping to switch between pages
            return false;
        }
    }
}
