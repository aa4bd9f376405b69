/*
 * Hosts the home map screen by adding a home-mode map as a child fragment, and starts or stops
 * MapHomePresenter and that child on the same visibility and lifecycle signals as the dashboard
 * fragment.
 */
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using System.Linq;
using SelneVio.Android.MapView;
using Fragment = Android.Support.V4.App.Fragment;

namespace SelneVio.Android.HomeView.HomeMap {
    public class MapHomeFragment : Fragment, IView {
        private IPresenter _presenter;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container,
            Bundle savedInstanceState) {
            var view = inflater.Inflate(Resource.Layout.fragment_map_home, container, false);

            SetMapFragment();
            // The presenter takes no view; it only sets BLE subscription state.
            _presenter = new MapHomePresenter();
            
            return view;
        }

        public override void OnResume() {
            base.OnResume();
            if (UserVisibleHint) {
                StartPresenter(true);
            }
        }

        public override bool UserVisibleHint {
            get => base.UserVisibleHint;
            set {
                base.UserVisibleHint = value;
                StartPresenter(value);
            }
        }

        public override void OnPause() {
            base.OnPause();
            StartPresenter(false);
        }

        /// <summary>
        /// Here the presenter call sits inside the loop. It therefore runs once per attached
        /// IChildFragment, and not at all while no such child is attached, for example before the
        /// map's commit completes.
        /// </summary>
        private void StartPresenter(bool start) {
            if (!IsAdded)
                return;

            foreach (var childFragment in ChildFragmentManager.Fragments.OfType<IChildFragment>()) {
                if (!childFragment.IsAddedToActivity()) continue;
                if (start) {
                    _presenter?.OnStart();
                    childFragment.OnResumeFromParent();
                }
                else {
                    _presenter?.OnStop();
                    childFragment.OnPauseFromParent();
                }
            }
        }

        private void SetMapFragment() {
            var googleMapFragment = GoogleMapFragment.NewInstance(GoogleMapFragment.MapMode.HomeMap);
            var transaction = ChildFragmentManager.BeginTransaction();
            transaction.Replace(Resource.Id.mapFragment, googleMapFragment);
            transaction.Commit();
        }
    }
}
