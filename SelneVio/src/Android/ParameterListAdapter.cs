/*
 * Feeds a ListView with parameters grouped under header rows. AddSection appends a synthetic
 * header Parameter and then the group's parameters to one flat list, and records the header's
 * position. GetItemViewType uses those positions to pick the header or the value row layout, and
 * Clear resets both lists together. Value rows show the friendly name and the value for the
 * driveline side chosen from the active boat.
 */
using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Widget;
using static SelneVio.Shared.Dongle;
using SelneVio.Shared.Parameters;

namespace SelneVio.Android
{
    internal class ParameterListAdapter : BaseAdapter
    {
        /// <summary>
        /// View type ids must run from 0 to ViewTypeCount - 1, because ListView uses them to index
        /// its recycled views.
        /// </summary>
        private const int TYPE_ITEM = 0;
        private const int TYPE_SEPARATOR = 1;

        private readonly Activity context;

        // List of Parameters and groups
        public List<Parameter> data = new List<Parameter>();

        // Indecies for groups
        private readonly List<int> sectionHeader = new List<int>();

        public ParameterListAdapter(Activity context)
        {
            this.context = context;
        }

        public override int Count => data.Count;

        /// <summary>
        /// Returns the position itself, not the Parameter; callers read data directly.
        /// </summary>
        public override Java.Lang.Object GetItem(int position)
        {
            return position;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override int GetItemViewType(int position)
        {
            // Contains scans the header list, so each lookup costs one pass over the headers.
            if (!sectionHeader.Contains(position))
            {
                return TYPE_ITEM;
            }
            return TYPE_SEPARATOR;
        }

        public override int ViewTypeCount => 2;

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var parameter = data[position];

            var rowType = GetItemViewType(position);
            View row = null;

            switch (rowType)
            {
                case TYPE_ITEM:
                    // convertView can be reused here because ListView recycles views per view
                    // type, so a reused view always has the matching layout.
                    row = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.layout_parameter_row, parent, false);
                    var parameterNameTextView = row.FindViewById(Resource.Id.parameter_name_text_view) as TextView;
                    var parameterValueTextView = row.FindViewById(Resource.Id.parameter_value_text_view) as TextView;
                    parameterNameTextView.SetText(parameter.FriendlyName, TextView.BufferType.Normal);
                    // On twin installations (a dongle per side) the starboard dongle answers the
                    // starboard parameters; otherwise the one dongle answers both sides.
                    var twin = SelneVio.Shared.Settings.UserSettings.ActiveBoat?.Installation == SelneVio.Shared.Boat.InstallationType.TwinNonEVC;
                    parameterValueTextView.SetText(parameter.ValueString(twin && parameter.Tags.Contains("Starboard") ? DrivelineSide.Starboard : DrivelineSide.Port), TextView.BufferType.Normal);
                    break;
                case TYPE_SEPARATOR:
                    row = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.layout_parameter_header_row, parent, false);
                    var parameterGroupTextView = row.FindViewById(Resource.Id.parameter_group_text_view) as TextView;
                    // Header rows show Name, which AddSection sets to the group string.
                    parameterGroupTextView.SetText(parameter.Name, TextView.BufferType.Normal);
                    break;
            }

            return row;
        }

        public void Clear()
        {
            // The header positions in sectionHeader are cleared along with the data.
            data = new List<Parameter>();
            sectionHeader.Clear();
        }

        public void AddItem(Parameter parameter)
        {
            data.Add(parameter);
        }

        public void AddSection(string group, List<Parameter> paramsList)
        {
            // Example: on an empty adapter, AddSection("Engine", three items) puts the header at 0
            // and the items at 1 to 3; a following AddSection puts its header at 4.
            data.Add(new Parameter(group, group));
            sectionHeader.Add(data.Count - 1);
            data.AddRange(paramsList);
        }
    }
}
