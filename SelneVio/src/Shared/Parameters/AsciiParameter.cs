using System;
using static SelneVio.Shared.Dongle;
using System.Text;
using System.Linq;

namespace SelneVio.Shared.Parameters
{
	public class AsciiParameter : Parameter
	{
		/// <summary>
		/// Number of leading bytes decoded as text.
		/// </summary>
		public int StringLength = 1;
		public AsciiParameter(string key, string friendlyname, string[] tags, int length) : base(key, friendlyname, tags)
		{
			StringLength = length;
		}
		public override object Value(DrivelineSide drivelineSide = DrivelineSide.Port)
		{
			try
			{
				// Only printable ASCII from 32 to 127 is accepted; one byte outside this range
				// yields null.
				bool allAscii = ParameterGroup.GetBytes(drivelineSide).Take(StringLength).All(b => (b >= 32) && (b <= 127));
				if (!ParameterGroup.Unavailable(drivelineSide) && allAscii)
				{
					// Throws, and returns null below, if StringLength exceeds the byte count.
					return Encoding.UTF8.GetString(ParameterGroup.GetBytes(drivelineSide), 0, StringLength);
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
				// Also catches an index past the end of the stored bytes.
				return null;
			}
			catch (ArgumentOutOfRangeException)
			{
				// StringLength exceeds the number of stored bytes.
				return null;
			}
		}
	}
}
