/*
 * Draws a horizontal fuel gauge: eleven tick marks across the width and a bar at mid height whose
 * length is the current percentage. SetProgress animates the percentage from a previous value to a
 * new one, and each animation frame stores the value and redraws. OnMeasure takes the height from
 * the measure spec and rebuilds the paints, so the bar thickness follows the measured height. The
 * current value is saved with the view state and animated back in on restore.
 */
using Android.Animation;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using System;

namespace SelneVio.Android.HorizontalFuelView {
    public class HorizontalFuelView : global::Android.Views.View {

        /// <summary>
        /// Bundle keys written by OnSaveInstanceState and read back by OnRestoreInstanceState; both
        /// methods must use the same keys.
        /// </summary>
        private const string CurrentValueKey = "current_value_key";
        private const string SuperStateKey = "super_state_key";

        private Paint _progressPaint;
        private Paint _indicatorPaint;
        /// <summary>
        /// Basis for the bar's stroke width; it is 50 until the first OnMeasure replaces it.
        /// </summary>
        private float _height;

        /// <summary>
        /// Whole percentage drawn by OnDraw, set only by animation frames.
        /// </summary>
        private int _currentValue;

        /// <summary>
        /// Used by the runtime when wrapping an existing Java object. It skips Init, so the paints
        /// are first created in OnMeasure.
        /// </summary>
        public HorizontalFuelView(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer) {
        }

        public HorizontalFuelView(Context context, IAttributeSet attrs) : base(context, attrs) {
            Init(attrs);
        }

        /// <summary>
        /// SetHeight must run before InitPaints, because the progress stroke width is taken from
        /// _height.
        /// </summary>
        private void Init(IAttributeSet attribute) {
            SetHeight(50);
            InitPaints();
        }

        /// <summary>
        /// Wraps the base state in a bundle so the current value survives recreation.
        /// </summary>
        protected override IParcelable OnSaveInstanceState() {
            var bundle = new Bundle();
            bundle.PutInt(CurrentValueKey, _currentValue);
            bundle.PutParcelable(SuperStateKey, base.OnSaveInstanceState());
            return bundle;
        }

        protected override void OnRestoreInstanceState(IParcelable state) {
            if (state is Bundle bundle) {
                // Animates from 0 to the saved value rather than jumping to it, then unwraps the
                // base state before passing it on; a state that is not a bundle reaches the base
                // unchanged.
                SetProgress(bundle.GetInt(CurrentValueKey, 0), 0);
                state = (IParcelable)bundle.GetParcelable(SuperStateKey);
                PostInvalidate();
            }
            base.OnRestoreInstanceState(state);
        }

        /// <summary>
        /// The stroke is a quarter of _height, for example 12.5 px for the initial 50.
        /// </summary>
        private void InitPaints() {
            _progressPaint = new Paint {
                Color = Color.ParseColor("#82CAFA"),
                StrokeWidth = _height / 4
            };

            _indicatorPaint = new Paint {
                Color = Color.ParseColor("#c1c1c1")
            };
        }

        public void SetHeight(float height) {
            _height = height;
            PostInvalidate();
        }

        protected override void OnDraw(Canvas canvas) {
            base.OnDraw(canvas);

            // Example: with Width 200 and _currentValue 45, xStop is 90 and ticks sit at 0, 20, …,
            // 200. The two end ticks are 5 px wide over the full height, and the nine inner ones
            // are 2.5 px wide, running from 20% to 80% of the height.
            var yStart = Height / 2;
            var xStop = (int)(Width * _currentValue / (float)100);
            for (var i = 0; i <= 10; i++) {
                // Integer division, so tick positions round down when Width is not a multiple of
                // 10.
                var currentDivisorPosition = i == 0 ? 0 : Width * i / 10;
                if (i == 0 || i == 10) {
                    _indicatorPaint.StrokeWidth = 5f;
                    canvas.DrawLine(currentDivisorPosition, Height, currentDivisorPosition, 0, _indicatorPaint);
                } else {
                    _indicatorPaint.StrokeWidth = 2.5f;
                    canvas.DrawLine(currentDivisorPosition, Height * 0.8f, currentDivisorPosition,
                        0 + (Height * 0.2f),
                        _indicatorPaint);
                }
            }

            canvas.DrawLine(0, yStart, xStop, yStart, _progressPaint);
        }

        /// <summary>
        /// Creates a new animator on each call, running 1000 ms with deceleration from
        /// previousValue to value. Passing the last drawn value as previousValue lets the bar
        /// continue from where it stopped.
        /// </summary>
        public void SetProgress(int value, int previousValue) {
            var barAnimator = ValueAnimator.OfFloat(previousValue, value);
            barAnimator.SetDuration(1000);
            barAnimator.SetInterpolator(new DecelerateInterpolator());
            barAnimator.Update += BarAnimator_Update;
            if (!barAnimator.IsStarted) {
                barAnimator.Start();
            }
        }

        private void BarAnimator_Update(object sender, ValueAnimator.AnimatorUpdateEventArgs e) {

            var value = (float)e.Animation.AnimatedValue;

            // Truncated, so a frame at 44.9 draws 44.
            _currentValue = (int)value;
            PostInvalidate();
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec) {
            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);

            // Example: a height spec of 60 sets _height to 60, and the rebuilt paint gets a stroke
            // of 15.
            var width = MeasureSpec.GetSize(widthMeasureSpec);
            var height = MeasureSpec.GetSize(heightMeasureSpec);

            _height = height;
            // Rebuilding the paints here keeps the bar thickness at a quarter of the measured
            // height.
            InitPaints();

            int finalHeight;
            var specModel = MeasureSpec.GetMode(heightMeasureSpec);

            // Because _height was just set to height, every branch yields the spec size.
            switch (specModel) {
                case MeasureSpecMode.AtMost:
                    finalHeight = (int)Math.Min(_height, height);
                    break;

                case MeasureSpecMode.Exactly:
                    finalHeight = height;
                    break;

                case MeasureSpecMode.Unspecified:
                    finalHeight = height;
                    break;

                default:
                    finalHeight = height;
                    break;
            }

            SetMeasuredDimension(width, finalHeight);
        }
    }
}
