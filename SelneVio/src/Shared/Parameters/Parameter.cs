/*
 * A base for named, tagged values read from a ParameterGroup. The base Value always returns null,
 * so ValueString gives "-" unless a subclass overrides Value.
 */
using System.Collections.Generic;
using static SelneVio.Shared.Dongle;
using SelneVio.Shared.Settings;

namespace SelneVio.Shared.Parameters
{
	public class Parameter
	{
		public ParameterGroup ParameterGroup;
		public string Name;
		public string FriendlyName;
		public HashSet<string> Tags = new HashSet<string>();

		public Parameter(string key, string friendlyname, params string[] tags)
		{
			Name = key;
			FriendlyName = friendlyname;
			// Tags are kept in a set, so a duplicate tag is stored once.
			foreach (string tag in tags)
			{
				Tags.Add(tag);
			}
		}

		public virtual object Value(DrivelineSide drivelineSide = DrivelineSide.Port)
		{
			return null;
		}
		public virtual string ValueString(DrivelineSide drivelineSide = DrivelineSide.Port)
		{
			return Value(drivelineSide) != null ? Value(drivelineSide).ToString() : "-";
		}
	}
}
