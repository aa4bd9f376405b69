/*
 * Carries an optional port and starboard fuel level, where null means there is no reading for that
 * side.
 */
namespace SelneVio.Android.HorizontalFuelView {
    public class FuelBarEventArgs {
        public double? PortValue { get; }
        public double? StarBoardValue { get; }

        public FuelBarEventArgs(double? portValue, double? starBoardValue) {
            PortValue = portValue;
            StarBoardValue = starBoardValue;
        }
    }
}
