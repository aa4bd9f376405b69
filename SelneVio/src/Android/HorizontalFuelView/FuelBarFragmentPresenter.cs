/*
 * Drives the horizontal fuel bars from levels raised by the static
 * DashboardCaptainPresenter.ValuesUpdated event. OnStart subscribes and draws the current
 * SignalDatabase values at once; OnStop unsubscribes. Each update turns the levels into whole
 * percentages, texts and gauge positions. It then stores them so the next animation starts where
 * the last one ended.
 */
using System;
using SelneVio.Android.CaptainView.CaptainDashboard;
using SelneVio.Platform.Helpers;
using SelneVio.Shared;

namespace SelneVio.Android.HorizontalFuelView {
    public class FuelBarFragmentPresenter : IPresenter {
        private readonly IView _view;

        /// <summary>
        /// Last drawn percentages, 0 at first, so the first update animates from empty.
        /// </summary>
        private int _previousPort;
        private int _previousStarBoard;

        public FuelBarFragmentPresenter(IView fuelBarFragment) {
            _view = fuelBarFragment;
        }

        public void OnStart() {
            DashboardCaptainPresenter.ValuesUpdated += FuelBarFragment_ValuesUpdated;

            FuelBarFragment_ValuesUpdated(null, new FuelBarEventArgs(Singleton<SignalDatabase>.Instance.FuelLevelPort.SignalValue,
                Singleton<SignalDatabase>.Instance.FuelLevelStarboard.SignalValue));
        }

        private void FuelBarFragment_ValuesUpdated(object sender, FuelBarEventArgs e) {
            // A missing level is drawn as 0 on the gauge, but the text shows "-" instead of "0 %".
            // Both sides are rounded alike, so equal tanks show the same percentage.
            var portValue = Convert.ToInt32(e.PortValue ?? 0);
            var newStarBoardValue = Convert.ToInt32(e.StarBoardValue ?? 0);

            // Example: port 42.5 gives "42 %", and starboard null gives "-" with a gauge value of
            // 0. Convert.ToInt32 rounds halves to the even number, so 43.5 gives 44.
            var portEngineFuelLevel = e.PortValue != null ? $"{portValue} %" : "-";
            var starboardEngineFuelLevel = e.StarBoardValue != null ? $"{newStarBoardValue} %" : "-";

            // A null starboard value means a single tank, which hides the second bar and is passed
            // on to the text and gauge calls.
            _view.ShowSecondFuelBar(e.StarBoardValue != null);
            _view.SetFuelTextValue(portEngineFuelLevel, starboardEngineFuelLevel, e.StarBoardValue != null);
            _view.SetFuelGauge(portValue, _previousPort, newStarBoardValue, _previousStarBoard, e.StarBoardValue != null);

            // Stored after drawing so the next SetFuelGauge animates from these values.
            _previousPort = portValue;
            _previousStarBoard = newStarBoardValue;
        }

        public void OnStop() {
            DashboardCaptainPresenter.ValuesUpdated -= FuelBarFragment_ValuesUpdated;
        }
    }
}
