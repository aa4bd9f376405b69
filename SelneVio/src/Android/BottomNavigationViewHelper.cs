/*
 * Extension method that sets the shifting mode of a bottom navigation bar. It writes the menu
 * view's private mShiftingMode field through Java reflection, applies the item-level mode to each
 * item and then refreshes the menu. Any exception, such as a missing field, is swallowed, leaving
 * whatever was already changed in place.
 */
using System;
using Android.Support.Design.Widget;
using Android.Support.Design.Internal;

namespace SelneVio.Android
{
    public static class BottomNavigationViewHelper
    {
        public static void SetShiftMode(this BottomNavigationView bottomNavigationView, bool enableShiftMode, bool enableItemShiftMode)
        {
            try
            {
                if (!(bottomNavigationView.GetChildAt(0) is BottomNavigationMenuView menuView))
                {
                    return;
                }

                var shiftingModeField = menuView.Class.GetDeclaredField("mShiftingMode");
                shiftingModeField.Accessible = true;
                shiftingModeField.SetBoolean(menuView, enableShiftMode);
                shiftingModeField.Accessible = false;
                // Dispose releases the managed wrapper around the Java Field object once it is no
                // longer needed.
                shiftingModeField.Dispose();

                for (int i = 0; i < menuView.ChildCount; i++)
                {
                    if (!(menuView.GetChildAt(i) is BottomNavigationItemView itemView))
                    {
                        continue;
                    }
                    itemView.SetShiftingMode(enableItemShiftMode);
                    itemView.SetChecked(itemView.ItemData.IsChecked);
                }

                menuView.UpdateMenuView();
            }
            catch (Exception)
            {
                // ignored
            }
        }
    }
}
