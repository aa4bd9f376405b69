/*
 * Uses the base Signal decoding for one value and changes a single case: a decoded result of
 * exactly 8160 is reported as 0.
 */
namespace SelneVio.Shared
{
	public class EngineSpeedSignal : Signal
	{
		public EngineSpeedSignal(string name,
	        string characteristicUuid,
            int multiplyBy,
            int divideBy,
            int additionBy,
            uint errorValue,
            uint missingValue,
		    float minValue,
		    float maxValue,
            int bitLength = 32,
            int? rightShiftBy = null,
            bool shouldSaveLastValue = false,
		    bool signed = false)
			: base(name, characteristicUuid, multiplyBy, divideBy, additionBy, errorValue, missingValue, minValue, maxValue, bitLength, rightShiftBy, shouldSaveLastValue, signed)
		{

		}

		public override double? SignalValue
		{
			get
			{
				double? val = base.SignalValue;
				// The comparison is on the scaled, range-checked value, and a null from the base
				// never equals 8160, so it stays null.
				if (val == 8160)
				{
					return 0;
				}
				return val;
			}
		}
	}
}
