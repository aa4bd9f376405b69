/*
 * Crops an image chosen for a vessel to a 16:9 frame and hands the result back to the caller. The
 * source URI arrives as a string extra and is shown through Glide in the crop view. On apply, the
 * crop is written to a new file in the app cache, and the success callback returns that file's URI
 * and finishes. Cancel finishes without setting a result, so the caller sees a cancelled result.
 */
using System;

using Android.App;
using Android.OS;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using Android.Content;
using Android.Net;
using System.IO;
using Android.Support.V7.Widget;


using Android.Support.V4.App;
using Java.IO;
using Com.Bumptech.Glide.Request;
using Com.Isseiaoki.Simplecropview;
using Com.Isseiaoki.Simplecropview.Callback;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace SelneVio.Android
{
    [Activity(Theme = "@style/AppTheme.NoActionBar", Label = "CropImageActivity", WindowSoftInputMode = SoftInput.StateUnchanged)]

    public class CropImageActivity : BaseActivity
    {
        private Com.Isseiaoki.Simplecropview.CropImageView mCropView;

        global::Android.Net.Uri uri;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_crop_image);
            var toolbar = FindViewById<Toolbar>(Resource.Id.crop_toolbar);
            SetSupportActionBar(toolbar);
            SupportActionBar.SetDisplayShowTitleEnabled(false);

            var titleTextView = FindViewById<TextView>(Resource.Id.toolbar_title_only_text_view);
            titleTextView.Text = GetString(Resource.String.crop_title);

            mCropView = FindViewById<Com.Isseiaoki.Simplecropview.CropImageView>(Resource.Id.image_crop);
            mCropView.SetCropMode(CropImageView.CropMode.Ratio169);


            //Load the URI that has been sent from AddVesselActivity For Cropping.
            var sourceUri = Intent.GetStringExtra("SOURCE_URI");
            // Uri.Parse needs a non-null string, so the caller has to send SOURCE_URI.
            uri = global::Android.Net.Uri.Parse(sourceUri);
            Com.Bumptech.Glide.Glide.With(this).Load(uri).Apply(RequestOptions.CenterInsideTransform()).Into(mCropView);


            var SaveBtn = FindViewById<Button>(Resource.Id.btn_apply);
            SaveBtn.Click += SaveBtn_Click;

            var CancelBtn = FindViewById<Button>(Resource.Id.btn_cancel);
            CancelBtn.Click += CancelBtn_Click;

        }

        private void SaveBtn_Click(object sender, System.EventArgs e)
        {
            //CroppedUri is a new destination for cropped image.
            global::Android.Net.Uri CroppedUri = global::Android.Net.Uri.FromFile(new Java.IO.File(this.CacheDir, ("cropped" + DateTime.Now.Millisecond.ToString())));

            // The crop callback is a plain instance; only the save callback's success handler
            // produces the result intent.
            mCropView.StartCrop(CroppedUri, new CropCallBack(), new SaveCallBack().OnSuccessDo((global::Android.Net.Uri obj) =>
            {
                var intent = new Intent(this, typeof(AddVesselActivity));
                intent.PutExtra("CROPPED_URI", obj.ToString());
                SetResult(Result.Ok, intent);
                Finish();
            }));
        }

        private void CancelBtn_Click(object sender, System.EventArgs e)
        {
            Finish();
        }

    }
}
