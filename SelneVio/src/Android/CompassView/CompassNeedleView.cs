/*
 * Draws a fixed marker strip: a filled bar along the bottom with a triangular peak pointing up at
 * the horizontal centre. OnMeasure takes the full offered width and sets the height to triangle
 * height plus bar height. It then calls Initialize to store that geometry and create the paint and
 * path. OnDraw uses those objects, so drawing relies on a measure pass having run first.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace SelneVio.Android.CompassView
{
    public class CompassNeedleView : View
    {
        /// <summary>
        /// Sizes are converted from dp through the app context's display metrics. At density 2.0,
        /// this 25 dp width becomes 50 px.
        /// </summary>
        private readonly float _triangleWidth = GetDensityPixels(25);
        private readonly float _triangleHeight = GetDensityPixels(12);

        private readonly float _bottomLineHeight = GetDensityPixels(2);
        private readonly float _strokeWidth = GetDensityPixels(1);

        private Paint _paint;
        private Path _path;

        private float _width;
        private float _height;
        private float _centerX;

        public CompassNeedleView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public CompassNeedleView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public CompassNeedleView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);

            var measuredWidth = MeasureSpec.GetSize(widthMeasureSpec);

            // The height is always 14 dp (28 px at density 2.0), whatever height the parent
            // offered.
            SetMeasuredDimension(measuredWidth, (int) (_triangleHeight + _bottomLineHeight));
            Initialize(measuredWidth, measuredWidth / 2);
            
        }

        private void Initialize(int width, int centerX)
        {
            _width = width;
            _height = _triangleHeight + _bottomLineHeight;
            _centerX = centerX;

            _paint = new Paint(PaintFlags.AntiAlias)
            {
                StrokeCap = Paint.Cap.Round,
                StrokeWidth = _strokeWidth,
                Color = Color.Rgb(101, 192, 216)
            };
            _paint.SetStyle(Paint.Style.Fill);

            _path = new Path();
        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);

            var halfTriangle = _triangleWidth / 2;
            var full = _height;

            // The outline runs along the bar's top edge to the triangle's left corner, up to the
            // apex at the top centre, and down to the right corner. It then continues to the right
            // edge, down, and back along the bottom; filling closes it. With a 400 px width at
            // density 2.0, the triangle spans x 175 to 225 with its apex at (200, 0).
            _path.MoveTo(0, _triangleHeight);
            _path.LineTo(_centerX - halfTriangle, _triangleHeight);
            _path.LineTo(_centerX, 0);
            _path.LineTo(_centerX + halfTriangle, _triangleHeight);
            _path.LineTo(_width, _triangleHeight);
            _path.LineTo(_width, full);
            _path.LineTo(0, full);

            canvas.DrawPath(_path, _paint);
        }

        private static float GetDensityPixels(int dp)
        {
            return TypedValue.ApplyDimension(ComplexUnitType.Dip, dp, App.GetContext().Resources.DisplayMetrics);
        }
    }
}
