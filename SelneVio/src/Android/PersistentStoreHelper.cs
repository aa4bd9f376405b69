/*
 * Stores the id of the last shown page in the default shared preferences under one key. When
 * nothing is stored or reading fails, GetViewId falls back to the Captain section's first page:
 * the dashboard on a tablet, My view on a phone. App clears the key on each start.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Preferences;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace SelneVio.Android
{
    public class PersistentStoreHelper
    {
        private const string PreferenceAccessKey = "preference_fragment_id_key";

        public static void SaveViewId(Context context, int id)
        {
            try
            {
                // Commit writes synchronously; any exception is swallowed and leaves the stored
                // value as it was.
                PreferenceManager.GetDefaultSharedPreferences(context).Edit().PutInt(PreferenceAccessKey, id).Commit();
            }
            catch (Exception)
            {

            }
        }

        public static int GetViewId(Context context)
        {
            try
            {
                // The default depends on App.IsTablet, which is set only once App.OnCreate has
                // run.
                return PreferenceManager.GetDefaultSharedPreferences(context).GetInt(PreferenceAccessKey, App.IsTablet ? Resource.Id.navigation_actionbar_captain_dashboard : Resource.Id.navigation_actionbar_captain_my_view);
            }
            catch (Exception)
            {
                return App.IsTablet ? Resource.Id.navigation_actionbar_captain_dashboard : Resource.Id.navigation_actionbar_captain_my_view;
            }
        }

        public static void ForgetSavedFragmentId(Context context)
        {
            PreferenceManager.GetDefaultSharedPreferences(context).Edit().Remove(PreferenceAccessKey).Commit();
        }
    }
}
