/*
 * Drives the contextual action bar for a list screen: it inflates the selection menu, can reveal
 * the merge item, and passes select-all, delete and merge taps to the owning fragment. Delete and
 * merge finish the action mode after the fragment acts. Finishing leads to OnDestroyActionMode,
 * which hands cleanup back to the fragment through DisableActionMode.
 */
using Android.Support.V7.View;
using Android.Views;
using Android.Support.V7.App;

using Object = Java.Lang.Object;
using ActionMode = Android.Support.V7.View.ActionMode;

namespace SelneVio.Android
{
    public class ActionModeCallback : Object, ActionMode.ICallback
    {

        private enum SelectionMode
        {
            Select,
            Deselect
        }
        
        private readonly IActionModeFragment _fragment;
        private readonly bool _showMergeOptionsMenu;

        /// <summary>
        /// Starts as Select, the enum's first member, so the first tap on the select-all item
        /// selects everything. The toggle tracks only taps on that item, not rows picked by hand.
        /// </summary>
        private SelectionMode _selectionMode;

        public ActionModeCallback(IActionModeFragment fragment, bool showMergeMenuOption = false)
        {
            _showMergeOptionsMenu = showMergeMenuOption;
            _fragment = fragment;
        }

        public bool OnCreateActionMode(ActionMode mode, IMenu menu)
        {
            mode.MenuInflater.Inflate(Resource.Menu.select_menu, menu);
            return true;
        }

        public bool OnPrepareActionMode(ActionMode mode, IMenu menu)
        {
            if (_showMergeOptionsMenu)
            {
                var menuItem = menu.FindItem(Resource.Id.action_merge);
                menuItem.SetVisible(true);
                return true;
            }
            // Returning false tells the framework the menu was left unchanged, so the merge item
            // keeps whatever visibility the menu resource gives it.
            return false;
        }

        public bool OnActionItemClicked(ActionMode mode, IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.action_select_all:
                    SetSelectionMode(item);
                    return true;
                case Resource.Id.action_delete:
                    _fragment.DeleteSelection();
                    // Finishing after the fragment acts triggers OnDestroyActionMode, which clears
                    // the selection.
                    mode.Finish();
                    return true;
                case Resource.Id.action_merge:
                    _fragment.MergeSelection();
                    mode.Finish();
                    return true;
                default:
                    return false;
            }
        }

        private void SetSelectionMode(IMenuItem item)
        {
            switch (_selectionMode)
            {
                case SelectionMode.Select:
                    _fragment.SelectAll();
                    item.SetTitle(Resource.String.menu_deselect_all);
                    _selectionMode = SelectionMode.Deselect;
                    break;
                case SelectionMode.Deselect:
                    _fragment.DeselectAll();
                    item.SetTitle(Resource.String.menu_select_all);
                    _selectionMode = SelectionMode.Select;
                    break;
            }
        }

        public void OnDestroyActionMode(ActionMode mode)
        {
            _fragment.DisableActionMode();
        }
    }
}
