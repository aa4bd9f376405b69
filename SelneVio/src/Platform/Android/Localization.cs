/*
 * Looks up the app's string resource whose name equals a given key, using an Android Context that
 * Init must store before any lookup works.
 */
using System;
using System.Text;
using Android.Content;


namespace SelneVio.Platform.Android
{
    public static class Localization
    {
        static Context _context = null;
        public static void Init(Context context)
        {
            _context = context;
        }
        /// <summary>
        /// Treats s as a resource name; if Init was never called or no string matches
        /// (GetIdentifier gives 0 and GetString then throws), the exception is caught and s itself
        /// is returned.
        /// </summary>
        public static String Localized(this String s)
		{
			
            try
            {
                var idToReturn = GetResourceId(s, "string").Value;
                return _context.Resources.GetString(idToReturn);
            }
            catch(Exception)
            {
                return s;
            }
        }
        /// <summary>
        /// Gives null instead of throwing when the lookup fails, for example while the stored
        /// context is still null.
        /// </summary>
        public static int? GetResourceId(String pVariableName, String pResourcename)
		{
            try
            {
                var packgeName = _context.PackageName;
                return _context.Resources.GetIdentifier(pVariableName,pResourcename,packgeName);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
