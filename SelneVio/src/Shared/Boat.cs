/*
 * Holds one boat's settings as a JSON-serializable object keyed by a GUID string. The gateway
 * flags keep their stored value in public underscore-prefixed properties that Newtonsoft writes,
 * while the JsonIgnore wrappers raise BoatPreferenceChanged only when a value really changes. Each
 * instance subscribes its own handler in the constructor, so such a change writes the boat back
 * into UserSettings and then raises the settings-wide notification. Equality looks only at ID,
 * whereas the hash mixes every stored field.
 */
using Newtonsoft.Json;
using System;
using SelneVio.Shared.Settings;
using static SelneVio.Shared.Boat;

namespace SelneVio.Shared
{
    public class Boat : IEquatable<Boat>
    {
        public Boat()
        {
            // The field has no initializer, so every new instance gets a fresh GUID string here; a
            // deserializer that sets ID afterwards replaces it.
            if (_id == null)
            {
                _id = Guid.NewGuid().ToString();
            }

            // Saving comes before the settings-wide event, so the boat is already edited in
            // UserSettings when that event is raised.
            BoatPreferenceChanged += (sender, e) => {
                UserSettings.EditBoatInPlace(this);
                UserSettings.RaiseBoatPreferenceChanged();
            };
        }

        private string _id; // Backing field

        /// <summary>
        /// Used as Setting-Storage-Key and for all Caching and Backup-Sync operations. It should never change after initialization and return a valid guid.
        /// </summary>
        public string ID
        {
            get
            {
                return _id;
            }

            set
            {
                _id = value;
            }
        }
        public string Name { get; set; }
        public InstallationType Installation { get; set; }
        public string DongleGUIDPort { get; set; }
        public string DonglePINPort { get; set; }
        public string DongleGUIDStarboard { get; set; }

        /// <summary>
        /// Assigning this directly, as deserialization does, changes the flag without raising
        /// BoatPreferenceChanged.
        /// </summary>
        public bool _NMEA2000GatewayEnabled { get; set; }

        [JsonIgnore]
        public bool NMEA2000GatewayEnabled
        {
            get
            {
                return this._NMEA2000GatewayEnabled;
            }

            set
            {
                // Comparing with the old value keeps repeated assignments quiet: setting true
                // twice raises the event once.
                var oldValue = _NMEA2000GatewayEnabled;
                _NMEA2000GatewayEnabled = value;
                if (oldValue != _NMEA2000GatewayEnabled)
                {
                    BoatPreferenceChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public bool _EVCGatewayEnabled { get; set; }

        [JsonIgnore]
        public bool EVCGatewayEnabled
        {
            get
            {
                return this._EVCGatewayEnabled;
            }

            set
            {
                var oldValue = _EVCGatewayEnabled;
                _EVCGatewayEnabled = value;
                if (oldValue != _EVCGatewayEnabled)
                {
                    BoatPreferenceChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// The port dongle must have been bonded; the starboard one is checked only when a
        /// starboard GUID is set, so a single-dongle boat depends on port alone.
        /// </summary>
        [JsonIgnore]
        public bool HasBeenBonded
        {
            get
            {
                if (!DongleBondingMemory.DongleHasBeenBondedBefore(DongleGUIDPort))
                {
                    return false;
                }
                if (DongleGUIDStarboard != null && !DongleBondingMemory.DongleHasBeenBondedBefore(DongleGUIDStarboard))
                {
                    return false;
                }
                return true;
            }
        }

        [JsonIgnore]
        public bool EVCGatewaySwitcherAvailable
        {
            get
            {
                return Installation == InstallationType.EVC;
            }
        }

        public event EventHandler BoatPreferenceChanged;


        public enum InstallationType
        {
            EVC,
            NonEVC,
            TwinNonEVC
        }

        /// <summary>
        /// Two boats with the same ID are equal even if every other field differs.
        /// </summary>
        public bool Equals(Boat other)
        {
            if (other == null) return false;
            return ID == other.ID;
        }

        public override int GetHashCode()
        {
            int hash = 17;
            // Guid.Parse throws FormatException when ID is not a GUID string, so hashing needs a
            // well-formed ID; each field is folded in as hash * 23 plus its hash, starting from
            // 17.
            hash = hash * 23 + CacheHelperMethods.GetHashCodeFromNullable(Guid.Parse(ID));
            hash = hash * 23 + CacheHelperMethods.GetHashCodeFromNullable(Name);
            hash = hash * 23 + (int)Installation;
            hash = hash * 23 + CacheHelperMethods.GetHashCodeFromNullable(DongleGUIDPort);
            hash = hash * 23 + CacheHelperMethods.GetHashCodeFromNullable(DonglePINPort);
            hash = hash * 23 + CacheHelperMethods.GetHashCodeFromNullable(DongleGUIDStarboard);
            hash = hash * 23 + CacheHelperMethods.GetHashCodeFromNullable(_NMEA2000GatewayEnabled);
            hash = hash * 23 + CacheHelperMethods.GetHashCodeFromNullable(_EVCGatewayEnabled);
            return hash;
        }

        /// <summary>
        /// The JSON carries the underscore-prefixed flags but not the JsonIgnore wrappers or
        /// HasBeenBonded.
        /// </summary>
        public string Serialize()
        {
            return JsonConvert.SerializeObject(this);
        }

        /// <summary>
        /// The PIN is left out of this text.
        /// </summary>
        public override string ToString()
        {
            return string.Format("Name: {0}\r\nId: {1}\r\nInstallationType: {2}\r\nDongleGUIDPort: {3}\r\nDongleGUIDStarboard: {4}\r\nNMEA2000GatewayEnabled: {5}\r\nEVCGatewayEnabled: {6}", Name, ID, Installation.ToString(), DongleGUIDPort, DongleGUIDStarboard, NMEA2000GatewayEnabled, EVCGatewayEnabled);
        }
    }
}
