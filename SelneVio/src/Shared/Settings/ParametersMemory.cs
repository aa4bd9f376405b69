/*
 * Saves and loads the raw bytes of one parameter group per dongle in app settings. The key is
 * built from the dongle GUID, the group's family number and its group index.
 */
using System;
using System.Collections.Generic;
using Plugin.Settings.Abstractions;
using Newtonsoft.Json;
using SelneVio.Shared.Parameters;



namespace SelneVio.Shared.Settings
{
	public static class ParametersMemory
	{
		private static ISettings AppSettings
		{
			get
			{
				return Plugin.Settings.CrossSettings.Current;
			}
		}

		private static string GetKey(Guid dongleGuid, ParameterGroup parametergroup)
		{
			int family = (int)parametergroup.Family;
			// Example: family 3 with group index 2 gives
			// "ParametersMemory_GetStoredParameterData_<guid>_3_2".
			string key = "ParametersMemory_GetStoredParameterData_" + dongleGuid.ToString() + "_" + family.ToString() + "_" + parametergroup.GroupIndex;

			return key;
		}

		public static byte[] GetStoredParameterData(Guid dongleGuid, ParameterGroup parametergroup)
		{
			byte[] Data = null;
			var dataString = AppSettings.GetValueOrDefault(GetKey(dongleGuid, parametergroup), null);

			if (dataString != null)
			{
				Data = JsonConvert.DeserializeObject<byte[]>(dataString);
			}

			// If we cannot populate "Data"....
			if (dataString == null || Data == null)
			{
				// .....We do a setup that demands a new request:
				Data = new byte[] { 255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255 };
			}
			// With nothing stored, 15 bytes of 255 come back, and ByteParameter and BoolParameter
			// both read 255 as no value.
			return Data;
		}

		public static void SetStoredParameterData(Guid dongleGuid, ParameterGroup parametergroup, Dongle.DrivelineSide drivelineSide = Dongle.DrivelineSide.Port)
		{
			string key = GetKey(dongleGuid, parametergroup);

			// The bytes of the side this dongle serves are stored.
			var json = JsonConvert.SerializeObject(parametergroup.GetBytes(drivelineSide));
			// Only the bytes of the given side are saved, Port unless told otherwise. Json.NET
			// writes a byte array as a base64 string.
			AppSettings.AddOrUpdateValue(key, json);
		}

	}
}
