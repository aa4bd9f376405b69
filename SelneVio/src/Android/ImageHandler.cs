/*
 * Saves, finds and deletes per-boat pictures as PNG files in the app's personal folder.
 * StoreBoatImage writes filename + ".png", while lookup and deletion use boat.ID + ".png". A
 * stored image is therefore found only when its filename was the boat's ID.
 */
using System;
using System.IO;
using Android.Content;
using Android.Graphics;
using Android.Net;
using Android.Provider;
using Android.Support.V4.Graphics.Drawable;
using Java.IO;
using SelneVio.Shared;
using Math = System.Math;
using Uri = Android.Net.Uri;
using Path = System.IO.Path;
using File = Java.IO.File;

namespace SelneVio.Android
{
    internal class ImageHandler
    {
        private static string basepath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);

        public static void StoreBoatImage(Context context, Uri imageUri, string filename)
        {
            var bytes = (byte[])null;
            try
            {
                Bitmap bitmap = MediaStore.Images.Media.GetBitmap(context.ContentResolver, imageUri);
                using (var stream = new MemoryStream())
                {
                    // PNG is lossless, so the quality value 100 has no effect; the whole image is
                    // re-encoded into memory before anything is written.
                    bitmap.Compress(Bitmap.CompressFormat.Png, 100, stream);
                    bytes = stream.ToArray();
                }
            }
            catch (System.IO.IOException) {
            }
            catch (Java.IO.IOException) {
            }
            // A failed read or encode leaves bytes null and nothing is written; otherwise an
            // existing file is overwritten.
            if (bytes == null)
            {
                return;
            }
            var outputPath = Path.Combine(basepath, filename + ".png");
            System.IO.File.WriteAllBytes(outputPath, bytes);
        }

        public static string GetBoatImageUri(Boat boat)
        {
            if (boat == null)
            {
                return null;
            }

            var outputPath = Path.Combine(basepath, boat.ID + ".png");
            File file = new File(outputPath);
            if (file.Exists()) //Checks if user picture exists, then chooses that if it does.
            {
                // Returns a plain file path, not a content URI.
                return outputPath;
            }

            return null;
        }

        public static bool DeleteBoatImage(Boat boat)
        {
            var outputPath = Path.Combine(basepath, boat.ID + ".png");
            File file = new File(outputPath);
            // Java's File.delete returns false when no file existed.
            var deleted = file.Delete();
            return deleted;
        }
    }
}
