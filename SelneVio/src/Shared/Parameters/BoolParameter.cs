/*
 * Reads one stored byte of the group as a yes/no value at ByteParameter's index. Unlike
 * ByteParameter it has no special case for 255: only 0 and 1 count, and every other byte gives
 * null.
 */
using System;
using static SelneVio.Shared.Dongle;

namespace SelneVio.Shared.Parameters
{
	public class BoolParameter : ByteParameter
	{
		public BoolParameter(string key, string friendlyname, string[] tags, byte? idx) : base(key, friendlyname, tags, idx)
		{
		}
		public override object Value(DrivelineSide drivelineSide = DrivelineSide.Port)
		{
			try
			{
				if (!ParameterGroup.Unavailable(drivelineSide))
				{
					switch (ParameterGroup.GetBytes(drivelineSide)[ByteIndex])
					{
						case 0:
							return false;
						case 1:
							return true;
						default:
							return null;
					}

				}
				return null;
			}
			catch (NullReferenceException)
			{
				// This happens in ParameterGroup.GetBytes(drivelineSide) if there is no stored parameter data.
				// That function returns null. This is the catch-all.
				return null;
			}
			catch (IndexOutOfRangeException)
			{
				return null;
			}
		}
		public override string ValueString(DrivelineSide drivelineSide = DrivelineSide.Port)
		{
			// True shows as "yes" and false as "no". Anything else shows as "-", such as null from
			// an unavailable group or a byte of 2 or 255.
			return ((dynamic)Value(drivelineSide) == true) ? "yes" : ((dynamic)Value(drivelineSide) == false) ? "no" : "-";
		}
	}
}
