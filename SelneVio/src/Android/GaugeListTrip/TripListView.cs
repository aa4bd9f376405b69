/*
 * A ListView that, while interception is enabled, reports a tap to an
 * ITripListViewTouchInterceptor. A tap is a Down followed by an Up with no scroll in between.
 * Every touch event still reaches normal ListView handling.
 */
using System;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace SelneVio.Android.GaugeListTrip
{
    class TripListView : ListView
    {
        /// <summary>
        /// Set on Down and cleared by any scroll, so a drag that scrolled the list is not reported
        /// as a tap.
        /// </summary>
        private bool PreviousTouchActionWasDown { get; set; } = false;

        private bool InterceptTouches { get; set; } = false;
        private ITripListViewTouchInterceptor _gaugeListTripFragment = null;

        /// <summary>
        /// This constructor skips Init, so views created this way get no scroll reset.
        /// </summary>
        public TripListView(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public TripListView(Context context) : base(context)
        {
            Init();
        }

        public TripListView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Init();
        }

        public TripListView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Init();
        }

        public TripListView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context,
            attrs, defStyleAttr, defStyleRes)
        {
            Init();
        }

        void Init()
        {
            ScrollChange += (object sender, ScrollChangeEventArgs args) => { PreviousTouchActionWasDown = false; };
        }

        public override bool DispatchTouchEvent(MotionEvent e)
        {
            switch (e.ActionMasked)
            {
                case MotionEventActions.Down:
                    if (InterceptTouches) PreviousTouchActionWasDown = true;
                    break;
                case MotionEventActions.Up:
                    if (InterceptTouches && PreviousTouchActionWasDown)
                    {
                        _gaugeListTripFragment?.ListViewTouched();
                    }
                    break;
            }

            // Always passed to the base class, so scrolling and item clicks keep working.
            return base.DispatchTouchEvent(e);
        }

        /// <summary>
        /// Passing a null interceptor with intercept false turns reporting off.
        /// </summary>
        public void InterceptTouch(ITripListViewTouchInterceptor view, bool intercept)
        {
            InterceptTouches = intercept;
            _gaugeListTripFragment = view;
        }
    }
}
