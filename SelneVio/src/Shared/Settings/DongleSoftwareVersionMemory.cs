/*
 * Keeps each dongle's firmware version string in app settings as one JSON dictionary, and parses
 * it into a Version on request. It also decides whether an active boat's dongle is older than the
 * newest software package. The static constructor loads the dictionary once, and reads and writes
 * then go through that in-memory instance. Each update persists the dictionary, refreshes
 * IsNewDongleSoftwareVersionAvaiable and raises DongleSoftwareVersionChanged.
 */
using System;
using Plugin.Settings.Abstractions;
using Newtonsoft.Json;
using System.Collections.Generic;
using SelneVio.Platform.OAD;
using static SelneVio.Shared.Settings.UserSettings;

namespace SelneVio.Shared.Settings
{
	public static class DongleSoftwareVersionMemory
	{
		public static event EventHandler DongleSoftwareVersionChanged;
		private static readonly string DongleSoftwareVersionDictionaryDefault = null;

		private static int? DongleSoftwareVersionDictionaryCacheHash = null;
		private static Dictionary<string, string> DongleSoftwareVersionDictionaryCachedValue = null;
		/// <summary>
		/// After the static constructor runs, this is the same instance as the cached value, so
		/// edits made here also change the cache.
		/// </summary>
		private static Dictionary<string, string> _dongleSoftwareVersionDictionary = new Dictionary<string, string>();


		private static ISettings AppSettings
		{
			get
			{
				return Plugin.Settings.CrossSettings.Current;
			}
		}

		// ------------------------

		private static Dictionary<string, string> DongleSoftwareVersionDictionary
		{
			get
			{
				// A non-null hash means the settings were already read, so the cached instance is
				// returned without touching storage.
				if (DongleSoftwareVersionDictionaryCacheHash != null)
				{
					return DongleSoftwareVersionDictionaryCachedValue;
				}
				var dataString = AppSettings.GetValueOrDefault("DongleSoftwareVersionDictionary", DongleSoftwareVersionDictionaryDefault);
				Dictionary<string, string> dict;

				if (dataString != null)
				{
					dict = JsonConvert.DeserializeObject<Dictionary<string, string>>(dataString);
				}
				else
				{
					dict = new Dictionary<string, string>();
					// When nothing is stored, the new empty dictionary is passed to the setter,
					// which sets the cache fields before they are set again below.
					DongleSoftwareVersionDictionary = dict;
				}
				DongleSoftwareVersionDictionaryCacheHash = CacheHelperMethods.GetHashCodeForStringStringDictionary(dict);
				DongleSoftwareVersionDictionaryCachedValue = dict;
				return dict;
			}
			set
			{
				// this means that this is still from cashe and does not need a re-save
				if (CacheHelperMethods.ShouldUpdateCache(DongleSoftwareVersionDictionaryCacheHash, value))
				{
					var json = JsonConvert.SerializeObject(value);
					AppSettings.AddOrUpdateValue("DongleSoftwareVersionDictionary", json);
				}
				DongleSoftwareVersionDictionaryCacheHash = CacheHelperMethods.GetHashCodeForStringStringDictionary(value);
				DongleSoftwareVersionDictionaryCachedValue = value;
			}
		}

		static DongleSoftwareVersionMemory()
		{
			// Read settings:
			_dongleSoftwareVersionDictionary = DongleSoftwareVersionDictionary;
		}

		public static bool IsNewDongleSoftwareVersionAvaiable { get; private set; }

		public static Version GetDongleSoftwareVersion(string dongleGuid)
		{
			if (dongleGuid == null)
				return null;

			if (!_dongleSoftwareVersionDictionary.ContainsKey(dongleGuid))
				return null;

			try
			{
				string versionString = _dongleSoftwareVersionDictionary[dongleGuid];
				// Every "v" is removed, so "v1.2.3" parses as 1.2.3.
				versionString = versionString.Replace("v", "");

				// Replace 1.0 with 1.0.22.0 since the firmware versions prior to 1.0.22.0 brokes the .NetCore convension in order to be backwards compatible with Microchip bootloader.
				if (versionString == "1.0") versionString = "1.0.22.0";

				// The Version constructor throws on text it can't parse, such as a single number
				// like "1". The catch turns that into null.
				return new Version(versionString);
			}
			catch
			{
				return null;
			}
		}

		public static string GetDongleSoftwareVersionAsString(string dongleGuid)
		{
			var version = GetDongleSoftwareVersion(dongleGuid);
			if (version == null)
				return "?";

			return version.ToString();
		}

		public static void UpdateDongleSoftwareVersion(string dongleGuid, string softwareVersion)
		{
			if (dongleGuid == null) return;

			// The old value is the normalized string, so a stored "v1.2.3" reads back as "1.2.3".
			// A new "v1.2.3" then counts as different and is written again. A missing entry reads
			// as "?".
			string oldSoftwareVersion = GetDongleSoftwareVersionAsString(dongleGuid);

			if (oldSoftwareVersion != softwareVersion)
			{
				_dongleSoftwareVersionDictionary[dongleGuid] = softwareVersion;
				DongleSoftwareVersionDictionary = _dongleSoftwareVersionDictionary;
			}

			// This runs on every call, even when nothing was written, so the flag and listeners
			// always reflect the latest package comparison.
			SetIfDongleUpdateIsAvaiable();
			DongleSoftwareVersionChanged?.Invoke(null, System.EventArgs.Empty);
		}


		/// <summary>
		/// Determines if a newer dongle software version is available for either port (or starboard if TwinNonEVC)
		/// and stores the result in IsNewDongleSoftwareVersionAvaiable.
		/// </summary>
		public static void SetIfDongleUpdateIsAvaiable()
		{
			// A port update alone is enough. Starboard is checked only for TwinNonEVC
			// installations.
			if (
					  IsUpdateAvailable(ActiveBoat.DongleGUIDPort)
					||
					(
					  ActiveBoat.Installation == Boat.InstallationType.TwinNonEVC
					  && IsUpdateAvailable(ActiveBoat.DongleGUIDStarboard)
					)
			   )
			{
				IsNewDongleSoftwareVersionAvaiable = true;
				return;
			}
			IsNewDongleSoftwareVersionAvaiable = false;
		}

		public static bool IsUpdateAvailable(string uuid)
		{
			OADSoftwarePackage mostRecentSoftwarePackage = MostRecentSoftwarePackage.MostRecent;

			var dongleVersion = GetDongleSoftwareVersion(uuid);
			// An unknown or unparseable dongle version never reports an update.
			if (dongleVersion == null)
				return false;

			if (dongleVersion.CompareTo(mostRecentSoftwarePackage.Version) < 0)
			{
				return true;
			}
			return false;
		}
	}
}
