/*
 * Decodes vessel values from the last bytes received over BLE for a characteristic and encodes
 * values back into raw form. SignalValue checks the connection and picks port or starboard bytes
 * from the installation type and from the side that the constructor infers from the name. It
 * passes them to ByteArrayToSignalValue, which pads, shifts, masks, drops sentinel values, scales
 * and range-checks. Subclasses override SignalValue to adjust or replace that result, and
 * LastValidValue stores a few named values per active boat in UserSettings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Plugin.BLE.Abstractions.Contracts;
using SelneVio.Platform.Helpers;
using SelneVio.Shared.Settings;

namespace SelneVio.Shared
{
	public class Signal
	{
		public string name;
		public string characteristicUuid;

		public int multiplyBy = 1;
		public int divideBy = 1;
		public int additionBy;

		public uint errorValue = 0xFFFF;
		public uint missingValue = 0xFEFF;
		public float minValue;
		public float maxValue = 1;

		/// <summary>
		/// The constructor derives mask from bitLength as its low bits set, so 16 gives 0xFFFF;
		/// decoding shifts right by rightShiftBy before masking, and encoding masks and then shifts
		/// left.
		/// </summary>
		public int bitLength;
		public int? rightShiftBy;
		public ulong? mask;

		public bool shouldSaveLastValue;

		/// <summary>
		/// Every decode on this instance reuses this buffer; each call rewrites all eight bytes, so
		/// a short payload never keeps bytes from an earlier, longer one.
		/// </summary>
		private byte[] temp = new byte[8];
		public bool signed;

		/// <summary>
		/// Stored per active boat in UserSettings under this signal's name. Only four names are
		/// handled and any other throws ArgumentOutOfRangeException. With no active boat, get
		/// returns null, and set does nothing, as it also does for a null value.
		/// </summary>
		public double? LastValidValue
		{
			get
			{
				if (UserSettings.ActiveBoat == null)
				{
					return null;
				}
				switch (name)
				{
					case ("EngineHoursPort"):
						return UserSettings.GetLastValidValue(Settings.LastValidValue.LastValidValueType.EngineHoursPort, UserSettings.ActiveBoat.ID);
					case ("EngineHoursStarboard"):
						return UserSettings.GetLastValidValue(Settings.LastValidValue.LastValidValueType.EngineHoursStarboard, UserSettings.ActiveBoat.ID);
					case ("FuelLevelPort"):
						return UserSettings.GetLastValidValue(Settings.LastValidValue.LastValidValueType.FuelLevelPort, UserSettings.ActiveBoat.ID);
					case ("FuelLevelStarboard"):
						return UserSettings.GetLastValidValue(Settings.LastValidValue.LastValidValueType.FuelLevelStarboard, UserSettings.ActiveBoat.ID);
					default:
						throw new ArgumentOutOfRangeException();
				}
			}
			set
			{
				if (value == null || UserSettings.ActiveBoat == null)
				{
					return;
				}
				switch (name)
				{
					case ("EngineHoursPort"):
						UserSettings.SetLastValidValue(Settings.LastValidValue.LastValidValueType.EngineHoursPort, value.Value, UserSettings.ActiveBoat.ID);
						break;
					case ("EngineHoursStarboard"):
						UserSettings.SetLastValidValue(Settings.LastValidValue.LastValidValueType.EngineHoursStarboard, value.Value, UserSettings.ActiveBoat.ID);
						break;
					case ("FuelLevelPort"):
						UserSettings.SetLastValidValue(Settings.LastValidValue.LastValidValueType.FuelLevelPort, value.Value, UserSettings.ActiveBoat.ID);
						break;
					case ("FuelLevelStarboard"):
						UserSettings.SetLastValidValue(Settings.LastValidValue.LastValidValueType.FuelLevelStarboard, value.Value, UserSettings.ActiveBoat.ID);
						break;
					default:
						throw new ArgumentOutOfRangeException();
				}
			}
		}

		public virtual double? SignalValue
		{
			get
			{
				try
				{
					// Any state but Connected gives null rather than the last stored bytes.
					if (Singleton<BLECommunication>.Instance.StateMachine != BLECommunication.BLEHandlerStates.Connected)
					{
						return null;
					}

					byte[] bytes = null;
					double? res = null;
					if (UserSettings.ActiveBoat != null && UserSettings.ActiveBoat.Installation == Boat.InstallationType.TwinNonEVC)
					{
						// Either takes port first and uses starboard only when port decodes to
						// null, whether from absent bytes, a sentinel or an out-of-range result.
						if (drivelineSide == SourceIfTwinNonEVC.Either)
						{
							//Try to read both port/starboard
							bytes = Singleton<BLECommunication>.Instance.GetLastValuesOfCharacteristics(Dongle.DrivelineSide.Port, characteristicUuid);
							res = ByteArrayToSignalValue(bytes);
							if (res == null)
							{
								bytes = Singleton<BLECommunication>.Instance.GetLastValuesOfCharacteristics(Dongle.DrivelineSide.Starboard, characteristicUuid);
								res = ByteArrayToSignalValue(bytes);
							}
						}
						else if (drivelineSide == SourceIfTwinNonEVC.Port)
						{
							bytes = Singleton<BLECommunication>.Instance.GetLastValuesOfCharacteristics(Dongle.DrivelineSide.Port, characteristicUuid);
							res = ByteArrayToSignalValue(bytes);
						}
						else if (drivelineSide == SourceIfTwinNonEVC.Starboard)
						{
							bytes = Singleton<BLECommunication>.Instance.GetLastValuesOfCharacteristics(Dongle.DrivelineSide.Starboard, characteristicUuid);
							res = ByteArrayToSignalValue(bytes);
						}
						else
						{
							return null;
						}

					}
					else
					{
						// Other installations, or no active boat, read the port-side
						// characteristic whatever drivelineSide is.
						bytes = Singleton<BLECommunication>.Instance.GetLastValuesOfCharacteristics(Dongle.DrivelineSide.Port, characteristicUuid);
						res = ByteArrayToSignalValue(bytes);

					}
					return res;

				}
				catch (Exception ex)
				{
					// Any failure while reading or decoding, such as a payload over eight bytes in
					// CopyTo, yields null.
					return null;
				}
			}
		}

		public SourceIfTwinNonEVC drivelineSide = SourceIfTwinNonEVC.Port;

		public Signal(string name,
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
		{
			this.characteristicUuid = characteristicUuid;
			this.name = name;
			this.multiplyBy = multiplyBy;
			this.divideBy = divideBy;
			this.additionBy = additionBy;
			this.errorValue = errorValue;
			this.missingValue = missingValue;
			this.minValue = minValue;
			this.maxValue = maxValue;
			this.bitLength = bitLength;
			this.rightShiftBy = rightShiftBy;
			this.shouldSaveLastValue = shouldSaveLastValue;
			this.signed = signed;

			this.mask = ((UInt64)1 << bitLength) - 1;

			// Starboard is tested first: 'FuelLevelStarboard' gives Starboard, 'EngineHoursPort'
			// gives Port and 'BoatSpeed' gives Either.
			if (this.name.Contains("Starboard"))
			{
				drivelineSide = SourceIfTwinNonEVC.Starboard;
			}
			else if (this.name.Contains("Port"))
			{
				drivelineSide = SourceIfTwinNonEVC.Port;
			}
			else
			{
				drivelineSide = SourceIfTwinNonEVC.Either;
			}
		}

		public double? ByteArrayToSignalValue(byte[] bytes)
		{
			if (bytes == null)
			{
				return null;
			}
			bytes.CopyTo(temp, 0);
			// Missing high bytes become 0xFF, so on a little-endian device the payload 34 12 reads
			// as 0xFFFFFFFFFFFF1234.
			for (var i = bytes.Length; i < 8; i++)
			{
				temp[i] = 0xFF;
			}
			UInt64 value = BitConverter.ToUInt64(temp, 0);

			// The shift of a starboard value next to its port twin is skipped on TwinNonEVC boats,
			// where each side has its own characteristic; vessel, port and centre values keep
			// their place in the payload.
			if (rightShiftBy != null && UserSettings.ActiveBoat != null && (UserSettings.ActiveBoat.Installation != Boat.InstallationType.TwinNonEVC || drivelineSide != SourceIfTwinNonEVC.Starboard || rightShiftBy != bitLength))
			{
				value >>= rightShiftBy.Value;
			}

			// With bitLength 16, that padded value masks to 0x1234.
			if (mask != null)
			{
				value &= (ulong)mask;
			}

			// Sentinels are matched on the masked raw value before scaling; signed signals also
			// reject 0xFFFF and 0xFFFE.
			if (value == errorValue || value == missingValue || (signed == true && value == 0xFFFF) || (signed == true && value == 0xFFFE))
			{
				return null;
			}

			Int64? signedValue = null;

			if (signed == true)
			{
				// Only the low 16 bits are read as two's complement, so raw 0xFFF6 becomes -10.
				signedValue = BitConverter.ToInt16(BitConverter.GetBytes(value), 0);
			}
			double _value = signedValue != null ? signedValue.Value : value;
			// Scaling runs in double, so raw 725 with multiplyBy 1, divideBy 10 and additionBy -40
			// gives 32.5 without truncation.
			_value *= multiplyBy;
			_value /= divideBy;
			_value += additionBy;

			// The bounds are inclusive; a value outside them is dropped, not clamped.
			if (_value < minValue || _value > maxValue)
			{
				return null;
			}
			return _value;
		}

		/// <summary>
		/// Null encodes missingValue as four bytes whatever bitLength is; otherwise a bitLength of
		/// 16–23 keeps 2 bytes, 32–39 keeps 4, and any other length keeps 8.
		/// </summary>
		public byte[] ByteArrayRepresantationOfSignalValue(double? value)
		{
			if (value == null)
			{
				return BitConverter.GetBytes(missingValue);
			}
			UInt64 rawValue = UInt64RepresentationOfSignalValue(value);

			switch (bitLength / 8)
			{
				case 2:
					return BitConverter.GetBytes((UInt16)rawValue);
				case 4:
					return BitConverter.GetBytes((UInt32)rawValue);
				default:
					return BitConverter.GetBytes(rawValue);
			}
		}

		/// <summary>
		/// Inverts the decode scale: with multiplyBy 1, divideBy 10 and additionBy -40, the value
		/// 32.5 gives (32.5 + 40) × 10 = 725 after Math.Round, and null maps to missingValue. The
		/// left shift here does not depend on installation or side.
		/// </summary>
		public UInt64 UInt64RepresentationOfSignalValue(double? value)
		{
			UInt64 raw;

			if (value == null)
			{
				raw = missingValue;
			}
			else
			{
				double raw_ = value.Value;
				raw_ -= additionBy;
				raw_ *= divideBy;
				raw_ /= multiplyBy;
				raw = (UInt64)Math.Round(raw_);
			}

			if (mask != null)
			{
				raw &= (ulong)mask;
			}

			if (rightShiftBy != null)
			{
				raw <<= rightShiftBy.Value;
			}

			return raw;
		}
	}
}
