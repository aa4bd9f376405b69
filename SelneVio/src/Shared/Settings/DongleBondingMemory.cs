using Plugin.Settings.Abstractions;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace SelneVio.Shared.Settings
{
	/// <summary>
	/// Keeps, per dongle identifier, whether it has been bonded, persisted as one JSON string in
	/// app settings and cached in memory after the first read.
	/// </summary>
	public static class DongleBondingMemory
	{
		private static readonly string DongleBondedStatusDictionaryDefault = null;

		/// <summary>
		/// A non-null hash means the cache is loaded; the getter returns the cached dictionary from
		/// then on and never rereads settings.
		/// </summary>
		private static int? DongleBondedStatusDictionaryCacheHash = null;
		private static Dictionary<string, bool> DongleBondedStatusDictionaryCachedValue = null;


		private static ISettings AppSettings
		{
			get
			{
				return Plugin.Settings.CrossSettings.Current;
			}
		}

		// ------------------------

		private static Dictionary<string, bool> DongleBondedStatusDictionary
		{
			get
			{
				if (DongleBondedStatusDictionaryCacheHash != null)
				{
					return DongleBondedStatusDictionaryCachedValue;
				}

				var dataString = AppSettings.GetValueOrDefault("DongleBondedStatusDictionary", DongleBondedStatusDictionaryDefault);
				Dictionary<string, bool> dict;

				if (dataString != null)
				{
					// A stored JSON "null" deserializes to null, which would then be cached and
					// returned.
					dict = JsonConvert.DeserializeObject<Dictionary<string, bool>>(dataString);
				}
				else
				{
					dict = new Dictionary<string, bool>();
					// First run with nothing stored: writes the empty dictionary back so the key
					// exists in settings.
					DongleBondedStatusDictionary = dict;
				}
				DongleBondedStatusDictionaryCacheHash = CacheHelperMethods.GetHashCodeForStringBoolDictionary(dict);
				DongleBondedStatusDictionaryCachedValue = dict;
				return dict;

			}
			set
			{
				// this means that this is still from cashe and does not need a re-save
				if (CacheHelperMethods.ShouldUpdateCache(DongleBondedStatusDictionaryCacheHash, value))
				{
					// Skipped when ShouldUpdateCache reports no change against the cached hash, to
					// avoid rewriting settings.
					var json = JsonConvert.SerializeObject(value);
					AppSettings.AddOrUpdateValue("DongleBondedStatusDictionary", json);
				}
				// Hash and cached value are refreshed even when nothing was written, keeping them
				// in step with what callers see.
				DongleBondedStatusDictionaryCacheHash = CacheHelperMethods.GetHashCodeForStringBoolDictionary(value);
				DongleBondedStatusDictionaryCachedValue = value;
			}
		}

		/// <summary>
		/// This will return true if the selected dongle has been bonded before, otherwise false.
		/// NOTE: That default value is that we have not bonded it, so if the dongle is not added, we return false.
		/// </summary>
		/// <param name="dongleGuid">Dongle unique identifier</param>
		public static bool DongleHasBeenBondedBefore(string dongleGuid)
		{
			if (dongleGuid == null)
				return false;

			// If the dongle has not been added to the dictionary it means that it
			// has not been bonded before, and we return false, as set as default
			if (!DongleBondedStatusDictionary.ContainsKey(dongleGuid))
				return false;

			// Present but false means seen and not bonded, unlike absent, which also returns
			// false.
			return DongleBondedStatusDictionary[dongleGuid];
		}

		/// <summary>
		/// This function is used to distinguish between an existing dongle and a dongle 
		/// that has not been in use before.
		/// NOTE: Use "DongleHasBeenBondedBefore" for toggle state in setup page.
		/// </summary>
		/// 
		/// <param name="dongleGuid">Dongle unique identifier</param>
		/// 
		/// <returns>
		///		Returns true if the dongle has been added to the DongleBondedStatusDictionary but has not
		///		necesserily been bonded before. Returns false otherwise.
		/// </returns>
		public static bool DongleHasBeenAddedToDongleStatusDictionary(string dongleGuid)
		{
			if (dongleGuid == null)
				return false;

			// True even when the stored status is false; this separates a known dongle from a new
			// one.
			return DongleBondedStatusDictionary.ContainsKey(dongleGuid);
		}

		/// <summary>
		/// Updates the dongle bonding status. This function should be used when configuring a new dongle.
		/// </summary>
		/// 
		/// <param name="dongleGuid">Dongle unique identifier</param>
		/// 
		/// <param name="status">Status that should be set for the given dongle</param>
		public static void UpdateDongleBondedStatus(string dongleGuid, bool status)
		{
			if (dongleGuid == null) return;
			// Mutates the cached dictionary in place, so its hash no longer matches until the
			// setter below recomputes it.
			DongleBondedStatusDictionary[dongleGuid] = status;
			// Reassigning runs the setter, which compares hashes and persists the changed
			// dictionary.
			DongleBondedStatusDictionary = DongleBondedStatusDictionary; //Trigger setter

		}
	}
}
