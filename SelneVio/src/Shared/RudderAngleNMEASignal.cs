/*
 * Turns the base decoded value from radians into degrees and flips its sign, so 0.5 becomes about
 * -28.65; a null passes through unchanged.
 */
using System;
namespace SelneVio.Shared
{
	public class RudderAngleNMEASignal : Signal
	{
		public RudderAngleNMEASignal(string name,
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
			bool signed = false) : base(name, characteristicUuid, multiplyBy, divideBy, additionBy, errorValue, missingValue, minValue, maxValue, bitLength, rightShiftBy, shouldSaveLastValue, signed)
		{

		}

		public override double? SignalValue
		{
			get
			{
				double? value = base.SignalValue;
				if (value == null)
				{
					return null;
				}
				// This conversion runs after the base range check, so minValue and maxValue bound
				// the radian value, not the degrees returned.
				return -value.Value * (180 / Math.PI);
			}
		}
	}
}
