using System;
using static SelneVio.Shared.Dongle;

namespace SelneVio.Shared.Parameters
{
	public class ByteParameter : Parameter
	{
		protected byte ByteIndex;

		public ByteParameter(string key, string friendlyname, string[] tags, byte? idx) : base(key, friendlyname, tags)
		{
			// A null index leaves ByteIndex at 0, so the first byte is read.
			if (idx != null) ByteIndex = (byte)idx;
		}
		public override object Value(DrivelineSide drivelineSide = DrivelineSide.Port)
		{
			try
			{
				if (!ParameterGroup.Unavailable(drivelineSide))
				{
					var x = ParameterGroup.GetBytes(drivelineSide)[ByteIndex];
					// 255 means not available for a single byte, so 0 to 254 are valid values.
					if (x != 255)
						return x;
					return null;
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
				// An index beyond the stored bytes also gives null.
				return null;
			}
		}
	}
}
