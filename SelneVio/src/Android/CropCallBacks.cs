using System;
using Android.Graphics;
using Com.Isseiaoki.Simplecropview.Callback;
using Serilog;
using SelneVio.Shared.Diagnostics;

namespace SelneVio.Android
{
    /// <summary>
    /// CropImageActivity keeps only the saved file, so the cropped bitmap itself is not used.
    /// </summary>
    public class CropCallBack : Java.Lang.Object, ICropCallback
    {
        private static readonly ILogger log = DebugLogger.GetLogger(nameof(CropCallBack));

        public void OnSuccess(Bitmap cropped)
        {
        }

        public void OnError(Java.Lang.Throwable e)
        {
            log.Error("Crop failed: {error}", e?.Message);
        }
    }

    /// <summary>
    /// Hands the URI of the saved, cropped image to the action given with OnSuccessDo.
    /// </summary>
    public class SaveCallBack : Java.Lang.Object, ISaveCallback
    {
        private static readonly ILogger log = DebugLogger.GetLogger(nameof(SaveCallBack));
        private Action<global::Android.Net.Uri> _onSuccess;

        public SaveCallBack OnSuccessDo(Action<global::Android.Net.Uri> onSuccess)
        {
            _onSuccess = onSuccess;
            return this;
        }

        public void OnSuccess(global::Android.Net.Uri uri)
        {
            _onSuccess?.Invoke(uri);
        }

        public void OnError(Java.Lang.Throwable e)
        {
            log.Error("Saving the cropped image failed: {error}", e?.Message);
        }
    }
}
