// Stand-in for two image libraries the app calls: Glide (loads a file, URI or resource into an
// ImageView, which then shows what it was given; a missing file leaves it empty) and SimpleCropView
// (a CropImageView that crops the image it shows to its frame's ratio and saves it as a PNG file).
using System;
using System.IO;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Util;
using Android.Widget;
using Com.Bumptech.Glide.Request;

namespace Com.Bumptech.Glide
{
    public partial class Glide : Java.Lang.Object
    {
        /// <summary>
        /// Both overloads ignore their argument and return a new manager, while Glide binds the
        /// manager to the lifecycle of the activity or fragment it is given.
        /// </summary>
        public static RequestManager With(Android.App.Activity activity) => new RequestManager();

        public static RequestManager With(Android.Support.V4.App.Fragment fragment) => new RequestManager();

    }

    public partial class RequestManager : Java.Lang.Object
    {
        public RequestBuilder Load(string path) => new RequestBuilder(path == null ? null : new FileDrawable(path.StartsWith("file://") ? Android.Net.Uri.Parse(path).LocalPath : path));

        public RequestBuilder Load(Android.Net.Uri uri) => new RequestBuilder(uri == null ? null : new FileDrawable(uri.LocalPath));

        public RequestBuilder Load(int resourceId) => new RequestBuilder(new ResourceDrawable(resourceId));
    }

    public partial class RequestBuilder : Java.Lang.Object
    {
        readonly Drawable source;

        internal RequestBuilder(Drawable source)
        {
            this.source = source;
        }

        /// <summary>
        /// The options are dropped, so no crop, cache or signature setting reaches the image,
        /// unlike Glide.
        /// </summary>
        public RequestBuilder Apply(RequestOptions options) => this;

        /// <summary>The image view shows the source, on the UI queue (none when a file is missing).</summary>
        public void Into(ImageView view)
        {
            view.SetImageDrawable(null);
            Looper.MainLooper.Enqueue(() =>
            {
                if (source is FileDrawable file && !File.Exists(file.Path))
                {
                    return;
                }
                view.SetImageDrawable(source);
            });
        }
    }
}

namespace Com.Bumptech.Glide.Request
{
    public partial class RequestOptions : Java.Lang.Object
    {
        public static RequestOptions CenterCropTransform() => new RequestOptions();

        public static RequestOptions CenterInsideTransform() => new RequestOptions();

        public static RequestOptions SkipMemoryCacheOf(bool skipMemoryCache) => new RequestOptions();

        public static RequestOptions DiskCacheStrategyOf(Com.Bumptech.Glide.Load.Engine.DiskCacheStrategy strategy) => new RequestOptions();

        public static RequestOptions SignatureOf(Com.Bumptech.Glide.Load.IKey signature) => new RequestOptions();

        public RequestOptions Apply(RequestOptions other) => this;
    }
}

namespace Com.Bumptech.Glide.Load
{
    public partial interface IKey : Android.Runtime.IJavaObject
    {
    }
}

namespace Com.Bumptech.Glide.Load.Engine
{
    public partial class DiskCacheStrategy : Java.Lang.Object
    {
        DiskCacheStrategy()
        {
        }

        public static DiskCacheStrategy None { get; } = new DiskCacheStrategy();
    }
}

namespace Com.Bumptech.Glide.Signature
{
    public partial class ObjectKey : Java.Lang.Object, Com.Bumptech.Glide.Load.IKey
    {
        public ObjectKey(Java.Lang.Object @object)
        {
            Object = @object;
        }

        public Java.Lang.Object Object { get; }
    }
}

namespace Com.Isseiaoki.Simplecropview.Callback
{
    public partial interface ICallback : Android.Runtime.IJavaObject
    {
        void OnError(Java.Lang.Throwable e);
    }

    public partial interface ICropCallback : ICallback
    {
        void OnSuccess(Bitmap cropped);
    }

    public partial interface ISaveCallback : ICallback
    {
        void OnSuccess(Android.Net.Uri uri);
    }
}

namespace Com.Isseiaoki.Simplecropview
{
    public partial class CropImageView : ImageView
    {
        public CropImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public CropMode Mode { get; private set; } = CropMode.Free;

        public void SetCropMode(CropMode mode) => Mode = mode;

        /// <summary>
        /// Crops the shown image (a file) to the largest centred frame of the mode's ratio and
        /// writes it to saveUri as a PNG; the callbacks run on the UI queue.
        /// </summary>
        public void StartCrop(Android.Net.Uri saveUri, Callback.ICropCallback cropCallback, Callback.ISaveCallback saveCallback)
        {
            Looper.MainLooper.Enqueue(() =>
            {
                Bitmap cropped;
                try
                {
                    var source = Drawable switch
                    {
                        FileDrawable file => BitmapFactory.DecodeFile(file.Path),
                        BitmapDrawable bitmap => bitmap.Bitmap,
                        _ => throw new InvalidOperationException("Image is null."),
                    };
                    int width = source.Width, height = source.Height;
                    // The crop is the largest centred frame of the mode's ratio: 1000×1000 at 16:9
                    // gives 1000×562 starting at y 219, and Free keeps the whole image.
                    // SimpleCropView instead crops to the frame shown on screen, which the user
                    // can move and resize.
                    if (Mode.Ratio > 0)
                    {
                        if (width / (double)height > Mode.Ratio)
                        {
                            width = Math.Max(1, (int)(height * Mode.Ratio));
                        }
                        else
                        {
                            height = Math.Max(1, (int)(width / Mode.Ratio));
                        }
                    }
                    cropped = Bitmap.CreateBitmap(source, (source.Width - width) / 2, (source.Height - height) / 2, width, height);
                }
                catch (Exception e)
                {
                    cropCallback?.OnError(new Java.Lang.Throwable(e.Message));
                    return;
                }
                cropCallback?.OnSuccess(cropped);
                try
                {
                    using (var stream = File.Create(saveUri.LocalPath))
                    {
                        cropped.Compress(Bitmap.CompressFormat.Png, 100, stream);
                    }
                }
                catch (Exception e)
                {
                    saveCallback?.OnError(new Java.Lang.Throwable(e.Message));
                    return;
                }
                saveCallback?.OnSuccess(saveUri);
            });
        }

        public sealed partial class CropMode : Java.Lang.Object
        {
            CropMode(double ratio)
            {
                Ratio = ratio;
            }

            internal double Ratio { get; }

            public static CropMode Free { get; } = new CropMode(0);
            public static CropMode Ratio169 { get; } = new CropMode(16 / 9.0);
        }
    }
}
