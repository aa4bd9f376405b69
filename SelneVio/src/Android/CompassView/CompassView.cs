/*
 * Draws a horizontally scrolling heading scale. Each whole degree gets an evenly spaced slot:
 * multiples of 5 are shown as numbers and the rest as tick marks, with slots 0 to 199 drawn on
 * each side of the centre. SetStartPosition places the scale without motion. AnimateIncrement
 * shifts it by a number of degrees over one second, and each animator update stores the offset and
 * requests a redraw. Two positions are kept: the drawn base, which can leave 0–359, and a real
 * heading wrapped into 0–359.
 */
using System;
using Android.Animation;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Color = Android.Graphics.Color;

namespace SelneVio.Android.CompassView
{
    public class CompassView : View
    {
        private Paint _rightDirectionPaint;
        private Paint _leftDirectionPaint;

        /// <summary>
        /// Holds the direction of the last non-zero step, or Unset before any. It selects both the
        /// emphasis rules and the drawing order in OnDraw.
        /// </summary>
        private enum Direction
        {
            Right,
            Left,
            Unset
        }

        private Direction _direction = Direction.Unset;

        private readonly float _height = GetDensityPixels(30);
        private readonly float _baseTextSize = GetDensityPixels(15);

        private float _centerX;
        private float _multiplier;

        private Color _black = Color.Black;
        private Color _gray = Color.Gray;
        private Color _lightGray = Color.LightGray;

        /// <summary>
        /// _animatedValue runs from 0 to the latest increment. _previousIncrement is the last
        /// started step, not yet added to the unwrapped base _currentPosition.
        /// </summary>
        private float _animatedValue;
        private float _animatedPosition;
        private int _currentPosition;
        private int _previousIncrement;

        private int _realPosition;

        private ValueAnimator _animation;

        public CompassView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public CompassView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public CompassView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);

            var measuredWidth = MeasureSpec.GetSize(widthMeasureSpec);

            SetMeasuredDimension(measuredWidth, (int) _height);
            // Paints and spacing are rebuilt on every measure pass. OnDraw depends on them, so
            // measuring must happen before drawing.
            Initialize(measuredWidth / 2);
        }

        private void Initialize(int center)
        {
            _centerX = center;
            _rightDirectionPaint = new Paint(PaintFlags.AntiAlias)
            {
                TextSize = _baseTextSize,
                TextAlign = Paint.Align.Center,
                Color = _lightGray
            };

            _leftDirectionPaint = new Paint(PaintFlags.AntiAlias)
            {
                TextSize = _baseTextSize,
                TextAlign = Paint.Align.Center,
                Color = _lightGray
            };

            // Slot spacing is one and a half times the text size. For example, 15 dp text at
            // density 2.0 gives 45 px.
            _multiplier = _rightDirectionPaint.TextSize * 1.5f;
        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);

            for (var i = 0; i < 200; i++)
            {
                _animatedPosition = -(_animatedValue * _multiplier);
                // A slot whose index equals the animated value sits exactly at the centre, so the
                // rounded absolute value picks the slot to emphasize. When moving left the value
                // is negative, and the left-side slot with that index is used.
                var index = (int) System.Math.Abs(System.Math.Round(_animatedValue));

                // Sizes are reset for each slot because the emphasized slot can enlarge its paint
                // by 1.2.
                _rightDirectionPaint.TextSize = _baseTextSize;
                _leftDirectionPaint.TextSize = _baseTextSize;

                switch (_direction)
                {
                    // Before any animation, the centre slot is black, the next slot out on each
                    // side is gray, and the rest are light gray.
                    case Direction.Unset:
                        if (i == 0)
                        {
                            if (IsInt(GetNext(_currentPosition, i)))
                            {
                                _rightDirectionPaint.TextSize = _baseTextSize * 1.2f;
                                _leftDirectionPaint.TextSize = _rightDirectionPaint.TextSize;
                            }

                            _rightDirectionPaint.Color = Color.Black;
                            _leftDirectionPaint.Color = Color.Black;
                        }
                        else if (i == 1)
                        {
                            _rightDirectionPaint.Color = Color.Gray;
                            _leftDirectionPaint.Color = Color.Gray;
                        }
                        else
                        {
                            _rightDirectionPaint.Color = Color.LightGray;
                            _leftDirectionPaint.Color = Color.LightGray;
                        }

                        break;
                    // Only the side the scale moves toward gets emphasis. The emphasized slot's
                    // neighbours are gray, and the opposite side stays light gray.
                    case Direction.Right:
                        if (i == index)
                        {
                            _rightDirectionPaint.Color = Color.Black;
                            _leftDirectionPaint.Color = Color.LightGray;

                            if (IsInt(GetNext(_currentPosition, i)))
                            {
                                _rightDirectionPaint.TextSize = _baseTextSize * 1.2f;
                            }
                        }
                        else if (i + 1 == index || i - 1 == index)
                        {
                            _rightDirectionPaint.Color = Color.Gray;
                            _leftDirectionPaint.Color = Color.LightGray;
                        }
                        else
                        {
                            _rightDirectionPaint.Color = Color.LightGray;
                            _leftDirectionPaint.Color = Color.LightGray;
                        }

                        break;
                    case Direction.Left:
                        if (i == index)
                        {
                            _leftDirectionPaint.Color = Color.Black;
                            _rightDirectionPaint.Color = Color.LightGray;

                            if (IsInt(GetPrevious(_currentPosition, i)))
                            {
                                _leftDirectionPaint.TextSize = _baseTextSize * 1.2f;
                            }
                        }
                        else if (i + 1 == index || i - 1 == index)
                        {
                            _leftDirectionPaint.Color = Color.Gray;
                            _rightDirectionPaint.Color = Color.LightGray;
                        }
                        else
                        {
                            _rightDirectionPaint.Color = Color.LightGray;
                            _leftDirectionPaint.Color = Color.LightGray;
                        }

                        break;
                    default:

                        break;
                }

                switch (_direction)
                {
                    case Direction.Unset:
                        // The text baseline sits half a text size below the vertical middle. With
                        // a 30 dp height and 15 dp text, that is 22.5 dp.
                        canvas.DrawText(
                            GetNext(_currentPosition, i),
                            _centerX + i * _multiplier + _animatedPosition,
                            _height / 2 + _baseTextSize / 2,
                            _rightDirectionPaint);

                        canvas.DrawText(
                            GetPrevious(_currentPosition, i),
                            _centerX + i * -_multiplier + _animatedPosition,
                            _height / 2 + _baseTextSize / 2,
                            _leftDirectionPaint);
                        break;
                    case Direction.Right:
                        canvas.DrawText(
                            GetNext(_currentPosition, i),
                            _centerX + i * _multiplier + _animatedPosition,
                            _height / 2 + _baseTextSize / 2,
                            _rightDirectionPaint);

                        // Slot 0 lands at the same x on both sides. In a moving state the opposite
                        // side skips it, so the emphasized centre label is not overdrawn.
                        if (i <= 0)
                            continue;

                        canvas.DrawText(
                            GetPrevious(_currentPosition, i),
                            _centerX + i * -_multiplier + _animatedPosition,
                            _height / 2 + _baseTextSize / 2,
                            _leftDirectionPaint);

                        break;
                    case Direction.Left:
                        canvas.DrawText(
                            GetPrevious(_currentPosition, i),
                            _centerX + i * -_multiplier + _animatedPosition,
                            _height / 2 + _baseTextSize / 2,
                            _leftDirectionPaint);

                        if (i <= 0)
                            continue;

                        canvas.DrawText(
                            GetNext(_currentPosition, i),
                            _centerX + i * _multiplier + _animatedPosition,
                            _height / 2 + _baseTextSize / 2,
                            _rightDirectionPaint);

                        break;
                }
            }
        }

        public void AnimateIncrement(int increment)
        {
            // A zero step is ignored, which leaves direction, positions and any running animation
            // unchanged.
            if (increment == 0)
            {
                return;
            }

            _direction = increment >= 0 ? Direction.Right : Direction.Left;

            SetRealPosition(increment);

            // The base advances by the previous step only when a new step starts. During an
            // animation, base plus animated value gives the shown heading. If the previous
            // animation was cancelled early, the base still takes its full step. For example, with
            // a base of 10, steps of +5 then +3 leave the base at 15 while the +3 animates.
            _currentPosition += _previousIncrement;
            _previousIncrement = increment;

            if (_animation != null)
            {
                // The old animator is unsubscribed before it is cancelled, so it can no longer
                // overwrite _animatedValue.
                _animation.Update -= Animator_Update;
                _animation.Cancel();
            }

            var animation = ValueAnimator.OfFloat(0, increment);
            _animation = animation;
            animation.SetDuration(1000);
            animation.SetInterpolator(new DecelerateInterpolator());
            animation.Update += Animator_Update;

            if (!animation.IsStarted)
            {
                animation.Start();
            }
        }

        private void Animator_Update(object sender, ValueAnimator.AnimatorUpdateEventArgs e)
        {
            // PostInvalidate only schedules a redraw; the stored value is read by the next OnDraw.
            var animatedValue = (float) e.Animation.AnimatedValue;

            _animatedValue = animatedValue;
            PostInvalidate();
        }

        /// <summary>
        /// Sets both the drawn base and the real heading without animating. _direction and
        /// _previousIncrement keep their current values.
        /// </summary>
        public void SetStartPosition(int position)
        {
            _currentPosition = position;
            _realPosition = position;
            PostInvalidate();
        }

        public int GetRealPosition()
        {
            return _realPosition;
        }

        private void SetRealPosition(int increment)
        {
            // Wraps the heading into 0–359. For example, 350 + 20 gives 10, and 5 − 20 gives −15,
            // which becomes 345.
            var result = (_realPosition + increment) % 360;

            if (result < 0)
            {
                result = 360 + result % 360;
            }

            _realPosition = result;
        }

        /// <summary>
        /// True only for numeric labels, which are the multiples of 5, so tick marks are never
        /// enlarged.
        /// </summary>
        private static bool IsInt(string previous)
        {
            return int.TryParse(previous, out _);
        }

        private static string GetNext(int current, int index)
        {
            // Wraps the unwrapped base into 0–359. Base 358 with index 2 gives 0, labelled "0";
            // base −3 with index 1 gives 358, drawn as a tick.
            var value = (current + index) % 360;

            if (value < 0)
            {
                value = 360 + value % 360;
            }

            return value % 5 == 0 ? value.ToString() : "|";
        }

        private static string GetPrevious(int current, int index)
        {
            // A negative result wraps by adding 360 to its remainder, and exactly 360 becomes 0;
            // for example, base 2 with index 7 gives 355. Values above 359 are reduced only in the
            // final label, so base 725 shows "5". The multiple-of-5 test still holds because 360
            // is a multiple of 5.
            var value = current - index;

            if (value < 0)
            {
                value = 360 + value % 360;
            }

            if (value == 360)
            {
                value = 0;
            }

            return value % 5 == 0 ? (value % 360).ToString() : "|";
        }

        private static float GetDensityPixels(int dp)
        {
            return TypedValue.ApplyDimension(ComplexUnitType.Dip, dp, App.GetContext().Resources.DisplayMetrics);
        }
    }
}
