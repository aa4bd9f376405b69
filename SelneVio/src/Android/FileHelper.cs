/*
 * Builds file paths under a Library folder that sits beside the Personal folder; temp files go
 * into its Caches subfolder, which is created on first use.
 */
using System;
using System.IO;

namespace SelneVio.Android
{
    public static class FileHelper
    {
        public static string GetLocalLibraryFolder()
        {
            var documents = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            // The ".." step places Library beside the Personal folder rather than inside it.
            return Path.Combine(documents, "..", "Library");
        }

        public static string GetLocalBackupableFilePath(string filename)
        {
            return Path.Combine(GetLocalLibraryFolder(), filename);
        }

        public static string GetLocalTempFilePath(string filename)
        {
            var libraryPath = GetLocalLibraryFolder();
            var cachePath = libraryPath + "/Caches/";
            if (!Directory.Exists(cachePath))
            {
                Directory.CreateDirectory(cachePath);
            }
            return Path.Combine(cachePath, filename);
        }
    }
}
