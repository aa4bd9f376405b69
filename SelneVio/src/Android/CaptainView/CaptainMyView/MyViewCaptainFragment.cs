/*
 * Hosts the captain's "my view" page, creating its presenter and filling child containers with
 * gauge fragments. Tablets get large and small gauges plus two text gauges, and other devices get
 * a single gauge list. Lifecycle and visibility changes all go through StartPresenter, which
 * starts or stops the presenter and then tells every attached child implementing IChildFragment to
 * resume or pause. Children therefore follow the page rather than their own visibility. The page
 * becomes active on resume only if it is the visible one, and becomes inactive on every pause.
 */
using System.Linq;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using SelneVio.Android.GaugeList;
using SelneVio.Android.GaugeTextView;
using SelneVio.Android.GaugeView;
using SelneVio.Shared;

namespace SelneVio.Android.CaptainView.CaptainMyView
{
    public class MyViewCaptainFragment : Fragment, IView
    {
        private MyViewCaptainPresenter _presenter;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.captain_my_view_layout, container, false);
            // The presenter is created before InitFragments; until OnCreateView runs, the
            // null-conditional calls in StartPresenter make hint changes no-ops for the presenter.
            _presenter = new MyViewCaptainPresenter(this);
            InitFragments();
            return view;
        }

        public override void OnResume()
        {
            base.OnResume();
            // A page that is resumed but not shown keeps its presenter stopped; it starts when
            // UserVisibleHint is later set to true.
            if (UserVisibleHint)
                StartPresenter(true);
        }

        public override void OnPause()
        {
            base.OnPause();
            StartPresenter(false);
        }

        public override bool UserVisibleHint
        {
            get
            {
                return base.UserVisibleHint;
            }
            set
            {
                base.UserVisibleHint = value;
                // Every change is forwarded, so becoming hidden stops the presenter and the
                // children just as a pause does. The setter may run before OnCreateView, while
                // _presenter is still null.
                StartPresenter(value);
            }
        }

        private void StartPresenter(bool start)
        {
            if (start)
                _presenter?.OnStart();
            else
                _presenter?.OnStop();

            // The hint can change before the fragment is added, when ChildFragmentManager cannot
            // be used yet; the presenter call above still runs in that case.
            if (!IsAdded)
            {
                return;
            }

            foreach (var childFragment in ChildFragmentManager.Fragments.OfType<IChildFragment>())
            {
                // A child not yet attached is skipped; later children are still notified.
                if (!childFragment.IsAddedToActivity()) continue;
                if (start)
                    childFragment.OnResumeFromParent();
                else
                    childFragment.OnPauseFromParent();
            }
        }

        private void SetFragmentState(bool start)
        {
        }

        private void InitFragments()
        {
            // Tablets fill seven containers and other devices one; each resource id used must
            // exist in captain_my_view_layout for the chosen device type.
            if (App.IsTablet)
            {
                //Init Large Gauges
                SetFragment(Resource.Id.largeGauge0,
                    GaugeViewFragment.NewInstance(GaugeViewFragment.GaugeSegments.Six, GaugePosition.LargeGauge0,
                        false));
                SetFragment(Resource.Id.largeGauge1,
                    GaugeViewFragment.NewInstance(GaugeViewFragment.GaugeSegments.Six, GaugePosition.LargeGauge1,
                        false));
                //Init Small Gauges
                SetFragment(Resource.Id.smallGauge0,
                    GaugeViewFragment.NewInstance(GaugeViewFragment.GaugeSegments.Five, GaugePosition.SmallGauge0,
                        false));
                SetFragment(Resource.Id.smallGauge1,
                    GaugeViewFragment.NewInstance(GaugeViewFragment.GaugeSegments.Five, GaugePosition.SmallGauge1,
                        false));
                SetFragment(Resource.Id.smallGauge2,
                    GaugeViewFragment.NewInstance(GaugeViewFragment.GaugeSegments.Five, GaugePosition.SmallGauge2,
                        false));
                //Init Gauge Text Views
                SetFragment(Resource.Id.myView_gaugeTextView0, GaugeTextViewFragment.NewInstance(GaugePosition.SquareGauge0));
                SetFragment(Resource.Id.myView_gaugeTextView1, GaugeTextViewFragment.NewInstance(GaugePosition.SquareGauge1));
            }
            else
            {
                //Init Gauge List 
                SetFragment(Resource.Id.gaugeListView, GaugeListFragment.NewInstance(false));
            }
        }

        private void SetFragment(int resourceId, Fragment fragment)
        {
            FragmentTransaction transaction = ChildFragmentManager.BeginTransaction();
            // Replace discards any fragment already in the container, so a second InitFragments
            // swaps gauges instead of stacking them. Commit is asynchronous, so the children
            // appear in ChildFragmentManager only after the transaction runs.
            transaction.Replace(resourceId, fragment);
            transaction.Commit();
        }
    }
}
