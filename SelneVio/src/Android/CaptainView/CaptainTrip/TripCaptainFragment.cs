/*
 * Hosts the trip page of the captain view: it creates a presenter and fills layout slots with
 * child gauge fragments. On tablets that is a five-segment fuel gauge plus four trip text gauges
 * at left, right, bottom-left and bottom-right; otherwise it is one trip gauge list. Start and
 * stop come from two sources: the lifecycle (OnResume only while UserVisibleHint is true, OnPause
 * always) and every change of UserVisibleHint, so a page kept alive off screen stays stopped.
 * StartPresenter passes the same start or stop on to each attached IChildFragment child.
 */
using System;
using System.Linq;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using SelneVio.Android.GaugeListTrip;
using SelneVio.Android.GaugeTextViewTrip;
using SelneVio.Android.GaugeView;
using SelneVio.Shared;

namespace SelneVio.Android.CaptainView.CaptainTrip
{
    public class TripCaptainFragment : Fragment, IView
    {
        private TripCaptainPresenter _presenter;

        /// <summary>
        /// The presenter is built here, so a UserVisibleHint change that arrives before the view
        /// exists finds _presenter null, and the ?. calls in StartPresenter skip it then.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.CaptainTripFragment, container, false);

            _presenter = new TripCaptainPresenter(this);

            InitFragments();            
            
            return view;            
        }

        public override void OnResume()
        {
            base.OnResume();

            if(UserVisibleHint)
            { 
                StartPresenter(true);
            }        
        }

        public override void OnPause()
        {
            base.OnPause();

            StartPresenter(false);
        }

        public override bool UserVisibleHint
        {
            get => base.UserVisibleHint;
            // Each assignment starts or stops, even when the value did not change, so setting
            // false calls OnStop on a presenter that may never have started.
            set
            {
                base.UserVisibleHint = value;
                StartPresenter(value);
            }
        }

        private void StartPresenter(bool start)
        {
            if(start)
            {
                _presenter?.OnStart();
            }
            else
            {
                _presenter?.OnStop();
            }

            // Take care of child fragments
            if ( !IsAdded ) return;
            foreach (var fragments in ChildFragmentManager.Fragments.OfType<IChildFragment>())
            {
                // A detached child is skipped; the remaining children are still updated.
                if ( !fragments.IsAddedToActivity() ) continue;

                if (start)
                {
                    fragments.OnResumeFromParent();
                }
                else
                {
                    fragments.OnPauseFromParent();
                }
            }
            
        }

        void InitFragments()
        {
            if (App.IsTablet)
            {
                SetFragment(Resource.Id.captain_frag_gauge_center, GaugeViewFragment.NewInstance(GaugeViewFragment.GaugeSegments.Five, true, GaugeContentType.Fuel));
                
                SetFragment(Resource.Id.captain_frag_gauge_textsect_left, GaugeTextViewTripFragment.NewInstance(TripComputerPosition.Left));
                SetFragment(Resource.Id.captain_frag_gauge_textsect_right, GaugeTextViewTripFragment.NewInstance(TripComputerPosition.Right));
                SetFragment(Resource.Id.captain_frag_gauge_textsect_bottomleft, GaugeTextViewTripFragment.NewInstance(TripComputerPosition.BottomLeft));
                SetFragment(Resource.Id.captain_frag_gauge_textsect_bottomright, GaugeTextViewTripFragment.NewInstance(TripComputerPosition.BottomRight));
            }
            else
            {
                SetFragment(Resource.Id.captain_frag_gauge_list, GaugeListTripFragment.NewInstance(false));
            }
        }

        /// <summary>
        /// Replace empties the slot before adding, so recreating the view swaps children instead of
        /// stacking them; Commit schedules the transaction rather than running it before this
        /// returns.
        /// </summary>
        private void SetFragment(int resourceId, Fragment fragment)
        {
            var transaction = ChildFragmentManager.BeginTransaction();
            transaction.Replace(resourceId, fragment);
            transaction.Commit();
        }
    }
}
