/*
 * Shows one parameter group as a sectioned list. The index travels from newInstance in the
 * fragment arguments, and OnCreateView fetches that index's parameters and adds one adapter
 * section per returned entry.
 */
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;

using System.Collections.Generic;

using SelneVio.Shared.Helpers;
using SelneVio.Shared.Models;

namespace SelneVio.Android.BoatInfo.EVCAbout
{
	public class ParamterListFragment : Fragment
	{
		private ListView listView;
		private ParameterListAdapter mAdapter;
		private ParameterDatabaseHelper.ParameterIndex index;
		/// <summary>
		/// Argument key shared by newInstance and OnCreateView.
		/// </summary>
		private static string INDEX = "parameter_index";

		public ParamterListFragment() {}

		/// <summary>
		/// Storing the index in Arguments rather than a field keeps it when the system recreates
		/// the fragment.
		/// </summary>
		public static ParamterListFragment newInstance(ParameterDatabaseHelper.ParameterIndex index)
		{
			var frag = new ParamterListFragment();
			Bundle args = new Bundle();
			args.PutInt(INDEX, (int)index);
			frag.Arguments = args;
			return frag;
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			// Falls back to Port when the argument is missing.
			index = (ParameterDatabaseHelper.ParameterIndex)(Arguments.GetInt(INDEX, (int)ParameterDatabaseHelper.ParameterIndex.Port));
			var view = inflater.Inflate(Resource.Layout.fragment_parameter_list, container, false);

			List<ParameterData> parametersNameList = ParameterDatabaseHelper.FetchParametersFor(index);

			mAdapter = new ParameterListAdapter(Activity);

			// Sections are added in the order the database helper returns them.
			for (int i = 0; i < parametersNameList.Count; i++) {
				mAdapter.AddSection(parametersNameList[i].SectionName, parametersNameList[i].Parameters);
			}

			listView = view.FindViewById<ListView>(Resource.Id.listview_parameter_list);
			listView.Adapter = mAdapter;

			return view;
		}
	}
}
