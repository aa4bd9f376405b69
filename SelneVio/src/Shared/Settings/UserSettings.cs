/*
 * Keeps the app's user settings behind static properties that read from and write to the
 * Plugin.Settings key-value store, with an in-memory cache for each setting. Simple values are
 * held as a cached value plus a flag that marks it as loaded. Enums are stored as ints alongside
 * bools, ints and a string. Object-valued settings (the boat list and the gauge, trip computer and
 * last-valid-value configurations) are stored as Newtonsoft JSON, and a nullable hash serves both
 * as the loaded marker and as the change detector. Setters write to storage only when nothing is
 * cached yet or the value differs, and several raise static change events. The boat, gauge, trip
 * computer and last-valid-value helpers all read the cached object, mutate it and assign it back,
 * so the setter's hash check can see the mutation and persist it.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using Serilog;

namespace SelneVio.Shared.Settings
{
    /// <summary>
    /// All state is static and shared by the whole process. Each cache is filled on the first read
    /// or write and is never reset anywhere in this class, so a change made to the underlying store
    /// by some other path is not seen here until the process restarts.
    /// </summary>
    public static class UserSettings
    {
        #region Private/cached values
        private static readonly string Tag = typeof(UserSettings).Name;

        #region Boats
        /// <summary>
        /// The boat list is stored under this key as one JSON array.
        /// </summary>
        private const string AllBoatsKey = "AllBoatsKey";
        /// <summary>
        /// Null stands for "nothing stored yet". The AllBoats getter turns it into a new empty list
        /// and persists that list straight away.
        /// </summary>
        private static readonly string AllBoatsDefault = null;
        private static List<Boat> AllBoatsCachedValue = default(List<Boat>);
        /// <summary>
        /// Null means the list has not been loaded yet. Once the list is read or written, this
        /// holds a hash of its contents at that moment, which the setter compares against to detect
        /// changes.
        /// </summary>
        private static int? AllBoatsCacheHash = default(int?);

        /// <summary>
        /// Key under which a whole serialized Boat may be stored, as opposed to just its ID. On the
        /// first read, the ActiveBoat getter moves such a value to ActiveBoatIdKey.
        /// </summary>
        private const string ActiveBoatKeyLegacy = "ActiveBoat";
        /// <summary>
        /// Set at the start of the first ActiveBoat read, before the migration is attempted, so the
        /// migration is tried at most once per process even if it throws.
        /// </summary>
        private static bool _legacyConverstionHasBeenRun = false;
        /// <summary>
        /// Only the boat's ID is persisted. ActiveBoat resolves the ID against AllBoats on its
        /// first read.
        /// </summary>
        private const string ActiveBoatIdKey = "ActiveBoatId";
        private static readonly string ActiveBoatIdDefault = null;
        private static Boat ActiveBoatCachedValue = default(Boat);
        /// <summary>
        /// Once true, ActiveBoatCachedValue is returned as is, even when it is null, meaning no
        /// active boat.
        /// </summary>
        private static bool ActiveBoatCacheUpdated = false;

        private const string PreferedDealerEmailKey = "PreferedDealerEmail";
        private static readonly string PreferedDealerEmailDefault = "";
        private static string PreferedDealerEmailCachedValue = default(string);
        /// <summary>
        /// Marks the cached email as loaded, so a cached null or empty string is not mistaken for
        /// "not read yet".
        /// </summary>
        private static bool PreferedDealerEmailCacheUpdated = false;
        #endregion

        #region Preferences
        /// <summary>
        /// Each enum preference is stored as its int value, which makes the explicit numbers in the
        /// enums below the persisted format.
        /// </summary>
        private const string PreferenceOverallMeasurementSystemKey = "PreferenceOverallMeasurementSystem";
        private static readonly OverallMeasurementSystem PreferenceOverallMeasurementSystemDefault = OverallMeasurementSystem.Metric;
        private static OverallMeasurementSystem PreferenceOverallMeasurementSystemCachedValue = default(OverallMeasurementSystem);
        /// <summary>
        /// Needed because the cached value starts at default(OverallMeasurementSystem), which is
        /// Metric and would look like a real loaded value.
        /// </summary>
        private static bool PreferenceOverallMeasurementSystemCacheUpdated = false;

        private const string PreferenceDistanceMeasurementSystemKey = "PreferenceDistanceMeasurementSystem";
        /// <summary>
        /// With nothing stored, distance preferences default to Nautical even though the overall
        /// default is Metric. This default combination matters for PreferenceFuelEconomyUnit.
        /// </summary>
        private static readonly DistanceMeasurementSystem PreferenceDistanceMeasurementSystemDefault = DistanceMeasurementSystem.Nautical;
        private static DistanceMeasurementSystem PreferenceDistanceMeasurementSystemCachedValue = default(DistanceMeasurementSystem);
        private static bool PreferenceDistanceMeasurementSystemCacheUpdated = false;

        private const string PreferenceSpeedMeasurementSystemKey = "PreferenceSpeedMeasurementSystem";
        /// <summary>
        /// With nothing stored, speed defaults to knots, the member numbered 2.
        /// </summary>
        private static readonly SpeedMeasurementSystem PreferenceSpeedMeasurementSystemDefault = SpeedMeasurementSystem.knots;
        private static SpeedMeasurementSystem PreferenceSpeedMeasurementSystemCachedValue = default(SpeedMeasurementSystem);
        private static bool PreferenceSpeedMeasurementSystemCacheUpdated = false;

        private const string PreferenceHeadingCompassKey = "PreferenceHeadingCompass";
        /// <summary>
        /// With nothing stored, the heading compass preference reads as true.
        /// </summary>
        private static readonly bool PreferenceHeadingCompassDefault = true;
        private static bool PreferenceHeadingCompassCachedValue = default(bool);
        private static bool PreferenceHeadingCompassCacheUpdated = false;
        #endregion

        #region Other
        private const string FaultCodeTextsDatabaseVersionKey = "FaultCodeTextsDatabaseVersion";
        /// <summary>
        /// With nothing stored, the fault code texts database version reads as 0.
        /// </summary>
        private static readonly int FaultCodeTextsDatabaseVersionDefault = 0;
        private static int FaultCodeTextsDatabaseVersionCachedValue = default(int);
        private static bool FaultCodeTextsDatabaseVersionCacheUpdated = false;

        private const string FirstTimeUseKey = "FirstTimeUseKey";
        /// <summary>
        /// FirstTimeUse reads as true until something writes false to storage.
        /// </summary>
        private static readonly bool FirstTimeUseDefault = true;
        private static bool FirstTimeUseCachedValue = default(bool);
        private static bool FirstTimeUseCacheUpdated = false;
        #endregion

        #region Gauges
        /// <summary>
        /// The gauge and trip computer layouts are stored as JSON objects. Their nullable hash
        /// fields work like AllBoatsCacheHash: null means not loaded yet.
        /// </summary>
        private const string GaugeConfigurationKey = "GaugeConfigurationKey";
        private static readonly string GaugeConfigurationDefault = null;
        private static GaugeConfiguration GaugeConfigurationCachedValue = default(GaugeConfiguration);
        private static int? GaugeConfigurationCacheHash = default(int?);

        private const string GaugeCompactConfigurationKey = "GaugeCompactConfigurationKey";
        private static readonly string GaugeCompactConfigurationDefault = null;
        private static GaugeCompactConfiguration GaugeCompactConfigurationCachedValue = default(GaugeCompactConfiguration);
        private static int? GaugeCompactConfigurationCacheHash = default(int?);

        private const string TripComputerConfigurationKey = "TripComputerConfigurationKey";
        private static readonly string TripComputerConfigurationDefault = null;
        private static TripComputerConfiguration TripComputerConfigurationCachedValue = default(TripComputerConfiguration);
        private static int? TripComputerConfigurationCacheHash = default(int?);

        private const string TripComputerCompactConfigurationKey = "TripComputerCompactConfigurationKey";
        private static readonly string TripComputerCompactConfigurationDefault = null;
        private static TripComputerCompactConfiguration TripComputerCompactConfigurationCachedValue = default(TripComputerCompactConfiguration);
        private static int? TripComputerCompactConfigurationCacheHash = default(int?);

        /// <summary>
        /// Holds values per boat ID. Besides the get and set helpers, RemoveBoat also prunes it.
        /// </summary>
        private const string LastValidValueKey = "LastValidValueKey";
        private static readonly string LastValidValueDefault = null;
        private static LastValidValue LastValidValueCachedValue = default(LastValidValue);
        private static int? LastValidValueCacheHash = default(int?);
        #endregion

        #region Disclaimer
        private const string DontShowDisclaimerKey = "DontShowDisclaimerKey";
        /// <summary>
        /// With nothing stored, the disclaimer is shown, because this flag reads as false.
        /// </summary>
        private static readonly bool DontShowDisclaimerDefault = false;
        private static bool DontShowDisclaimerCachedValue = default(bool);
        private static bool DontShowDisclaimerCacheUpdated = false;
        #endregion
        #endregion

        #region Public properties
        /// <summary>
        /// Persisted as an int by PreferenceOverallMeasurementSystem. The numeric values must
        /// therefore stay fixed, or saved preferences will be read back as a different system.
        /// </summary>
        public enum OverallMeasurementSystem
        {
            Metric = 0,
            Imperial=1
        }

        /// <summary>
        /// Lists both OverallMeasurementSystem members in declaration order.
        /// </summary>
        public static List<OverallMeasurementSystem> AvailableOverallMeasurementSystems = new List<OverallMeasurementSystem>
        {
            OverallMeasurementSystem.Metric,
            OverallMeasurementSystem.Imperial
        };

        /// <summary>
        /// Persisted as an int by PreferenceSpeedMeasurementSystem, so the numbers are part of the
        /// stored format.
        /// </summary>
        public enum SpeedMeasurementSystem
        {
            kmh = 0,
            mph = 1,
            knots = 2
        }

        public enum FuelEconomyUnit
        {
            kmPerLiter = 0,
            milesPerGalon = 1
        }

        /// <summary>
        /// Lists all three SpeedMeasurementSystem members in declaration order.
        /// </summary>
        public static List<SpeedMeasurementSystem> AvailableSpeedMeasurementSystems = new List<SpeedMeasurementSystem>
        {
            SpeedMeasurementSystem.kmh,
            SpeedMeasurementSystem.mph,
            SpeedMeasurementSystem.knots
        };

        /// <summary>
        /// Persisted as an int by PreferenceDistanceMeasurementSystem. PreferenceDistanceUnit and
        /// PreferenceFuelEconomyUnit map each member to a concrete unit.
        /// </summary>
        public enum DistanceMeasurementSystem
        {
            Metric = 0,
            Imperial = 1,
            Nautical = 2
        }

        /// <summary>
        /// Lists all three DistanceMeasurementSystem members in declaration order.
        /// </summary>
        public static List<DistanceMeasurementSystem> AvailableDistanceMeasurementSystems = new List<DistanceMeasurementSystem>
        {
            DistanceMeasurementSystem.Metric,
            DistanceMeasurementSystem.Imperial,
            DistanceMeasurementSystem.Nautical
        };

        /// <summary>
        /// The preference events are raised with a null sender and null event args, and only by
        /// their setters when the value actually changes. FirstTimeUse, DontShowDisclaimer, the
        /// dealer email and the fault code version raise no event at all.
        /// </summary>
        public static event System.EventHandler PreferenceOverallMeasurementSystemChanged;
        public static event System.EventHandler PreferenceDistanceMeasurementSystemChanged;
        public static event System.EventHandler PreferenceSpeedMeasurementSystemChanged;
        public static event System.EventHandler PreferenceHeadingCompassChanged;
        /// <summary>
        /// Raised by the ActiveBoat setter, which includes RemoveBoat clearing the active boat and
        /// EditBoatInPlace replacing it.
        /// </summary>
        public static event System.EventHandler PreferenceActiveBoatChanged;
        /// <summary>
        /// Raised only through RaiseBoatPreferenceChanged. No setter in this class raises it.
        /// </summary>
        public static event System.EventHandler BoatPreferenceChanged;

        /// <summary>
        /// Resolves CrossSettings.Current on every access instead of keeping a reference, so every
        /// read and write goes to whatever instance the plugin returns at that time.
        /// </summary>
        static ISettings AppSettings
        {
            get
            {
                return CrossSettings.Current;
            }
        }

        /// <summary>
        /// Lets other code announce a boat preference change. Unlike the other events, it passes
        /// EventArgs.Empty rather than null as the event args.
        /// </summary>
        public static void RaiseBoatPreferenceChanged()
        {
            BoatPreferenceChanged?.Invoke(null, System.EventArgs.Empty);
        }

        #region Fault code texts database version
        /// <summary>
        /// Flag-cache pattern: the first get reads storage and caches the result, and later gets
        /// return the cache without touching storage.
        /// </summary>
        public static int FaultCodeTextsDatabaseVersion
        {
            get
            {
                if (FaultCodeTextsDatabaseVersionCacheUpdated)
                {
                    return FaultCodeTextsDatabaseVersionCachedValue;
                }
                var version = AppSettings.GetValueOrDefault(FaultCodeTextsDatabaseVersionKey, FaultCodeTextsDatabaseVersionDefault);
                FaultCodeTextsDatabaseVersionCacheUpdated = true;
                FaultCodeTextsDatabaseVersionCachedValue = version;
                return version;
            }
            set
            {
                // Writes when the cache is not loaded yet, because the stored value is then
                // unknown, or when the value differs. For example, with 3 cached, setting 3 skips
                // the write and setting 4 writes 4. The cache is updated in both cases.
                if (!FaultCodeTextsDatabaseVersionCacheUpdated ||
                    (FaultCodeTextsDatabaseVersionCacheUpdated && FaultCodeTextsDatabaseVersionCachedValue != value))
                {
                    AppSettings.AddOrUpdateValue(FaultCodeTextsDatabaseVersionKey, value);
                }
                FaultCodeTextsDatabaseVersionCacheUpdated = true;
                FaultCodeTextsDatabaseVersionCachedValue = value;
            }
        }
        #endregion

        #region dealer email
        /// <summary>
        /// Same flag-cache pattern as FaultCodeTextsDatabaseVersion. With nothing stored, the
        /// getter caches and returns PreferedDealerEmailDefault.
        /// </summary>
        public static string PreferedDealerEmail
        {
            get
            {
                if (PreferedDealerEmailCacheUpdated)
                {
                    return PreferedDealerEmailCachedValue;
                }
                var email = AppSettings.GetValueOrDefault(PreferedDealerEmailKey, PreferedDealerEmailDefault);
                PreferedDealerEmailCacheUpdated = true;
                PreferedDealerEmailCachedValue = email;
                return email;
            }
            set
            {
                // String != compares by value, so assigning an equal string does not rewrite
                // storage.
                if (!PreferedDealerEmailCacheUpdated ||
                    (PreferedDealerEmailCacheUpdated && PreferedDealerEmailCachedValue != value))
                {
                    AppSettings.AddOrUpdateValue(PreferedDealerEmailKey, value);
                }
                PreferedDealerEmailCacheUpdated = true;
                PreferedDealerEmailCachedValue = value;
            }
        }
        #endregion

        #region Boats
        /// <summary>
        /// Lazily loaded list of all boats, persisted as JSON. It is the source both for the
        /// ActiveBoat ID lookup and for the add, remove and edit helpers below.
        /// </summary>
        public static List<Boat> AllBoats
        {
            get
            {
                if (AllBoatsCacheHash != null)
                {
                    // Returns the cached instance itself, not a copy. A caller that mutates it
                    // changes the cache directly, and only assigning the list back to AllBoats
                    // persists the change.
                    return AllBoatsCachedValue;
                }
                // A null result means the key has never been written.
                var boats = AppSettings.GetValueOrDefault(AllBoatsKey, AllBoatsDefault);
                List<Boat> result;
                if (boats != null)
                {
                    result = JsonConvert.DeserializeObject<List<Boat>>(boats);
                }
                //if there are no boats, create a new list and save it for the next time
                else
                {
                    result = new List<Boat>();
                    // Assigning through the setter persists the empty list. The hash is still null
                    // at this point, so the setter's comparison always sees a difference and
                    // writes.
                    AllBoats = result;
                }
                // Snapshot of the contents at load time. The setter compares against it to tell
                // whether a list assigned back has changed.
                AllBoatsCacheHash = result.GetHashCodeForListOfBoats();
                AllBoatsCachedValue = result;
                return result;
            }
            set
            {
                // Callers usually mutate the cached list and assign the same instance back, so
                // comparing the list against the cached value would see no change. The only record
                // of the old contents is the hash saved at the last read or write, and comparing
                // against it is what detects the change. When nothing is loaded yet, the null hash
                // never equals the new int, so the first write always persists.
                var valueHash = value.GetHashCodeForListOfBoats();
                if (AllBoatsCacheHash != valueHash)
                {
                    var json = JsonConvert.SerializeObject(value);
                    AppSettings.AddOrUpdateValue(AllBoatsKey, json);
                }
                AllBoatsCacheHash = value.GetHashCodeForListOfBoats();
                AllBoatsCachedValue = value;
            }
        }

        /// <summary>
        /// Appends without a duplicate check. AddOrEditBoat is the path that checks Contains first.
        /// </summary>
        public static void AddBoat(Boat boat)
        {
            var boats = AllBoats;
            boats.Add(boat);
            AllBoats = boats;
        }

        /// <summary>
        /// Returns false and changes nothing when no stored boat equals the argument. Otherwise it
        /// clears the active boat if it is the one being removed, drops the boat from the last
        /// valid values, removes the first equal element and persists the list, then returns true.
        /// </summary>
        public static bool RemoveBoat(Boat boat)
        {
            var boats = AllBoats;
            // Contains and IndexOf use the same Equals-based comparison, so once Contains succeeds
            // the index found below is never -1.
            var containsBoat = boats.Contains(boat);
            if (!containsBoat)
            {
                return false;
            }

            //delete the active boat preference, if it is the one deleted
            if (ActiveBoat != null && ActiveBoat.Equals(boat))
            {
                // Goes through the ActiveBoat setter, which removes ActiveBoatIdKey from storage
                // and raises PreferenceActiveBoatChanged.
                ActiveBoat = null;
            }

            // Reads the object, mutates it and assigns it back, so the hash check in the
            // _lastValidValue setter notices the change and persists it.
            var lastValidValues = _lastValidValue;
            lastValidValues.RemoveBoat(boat);
            _lastValidValue = lastValidValues;

            var boatIndex = boats.IndexOf(boat);
            boats.RemoveAt(boatIndex);
            AllBoats = boats;
            return true;
        }

        /// <summary>
        /// Replaces the stored element that equals the argument with the argument itself, keeping
        /// its position in the list, and persists the list. Returns false without any change when
        /// no element is equal.
        /// </summary>
        public static bool EditBoatInPlace(Boat boat)
        {
            var boats = AllBoats;
            var containsBoat = boats.Contains(boat);
            if (!containsBoat)
            {
                return false;
            }

            var boatIndex = boats.IndexOf(boat);
            boats[boatIndex] = boat;
            AllBoats = boats;

            //update the active boat preference, if it is the one edited
            if (ActiveBoat != null && boat.ID == ActiveBoat.ID)
            {
                ActiveBoat = boat;
            }

            return true;
        }

        /// <summary>
        /// Upsert: appends when no stored boat equals the argument, and otherwise replaces the
        /// equal one in place. The Contains check inside EditBoatInPlace repeats this one on the
        /// same cached list and therefore succeeds.
        /// </summary>
        public static void AddOrEditBoat(Boat boat)
        {
            var boats = AllBoats;
            var containsBoat = boats.Contains(boat);
            if (!containsBoat)
            {
                AddBoat(boat);
                return;
            }
            EditBoatInPlace(boat);
        }
        #endregion

        #region Active boat
        public static Boat ActiveBoat
        {
            get
            {
                //convert from legacy version, id from now it is only the id, not the entire object
                if (!_legacyConverstionHasBeenRun)
                {
                    _legacyConverstionHasBeenRun = true;
                    try
                    {
                        // Uses ActiveBoatIdDefault, which is null, as the fallback, so null means
                        // no serialized boat is stored under the other key.
                        var activeBoatSerialized = AppSettings.GetValueOrDefault(ActiveBoatKeyLegacy, ActiveBoatIdDefault);
                        if (activeBoatSerialized != null)
                        {
                            var legacyActiveBoat = JsonConvert.DeserializeObject<Boat>(activeBoatSerialized);
                            // Writes only the boat's ID, then deletes the serialized boat, so this
                            // branch finds nothing on later process starts.
                            AppSettings.AddOrUpdateValue(ActiveBoatIdKey, legacyActiveBoat.ID);
                            AppSettings.Remove(ActiveBoatKeyLegacy);
                        }
                    }
                    catch (System.Exception ex)
                    {
                        // Any failure, such as JSON that does not parse, is logged as a warning
                        // and swallowed. Because the flag is already set, the read continues
                        // normally and the migration is not retried in this process.
                        Log.Warning("Error trying to run legacy conversion in Settings. error: {error}", ex);
                    }
                }

                if (ActiveBoatCacheUpdated)
                {
                    return ActiveBoatCachedValue;
                }
                var activeBoatId = AppSettings.GetValueOrDefault(ActiveBoatIdKey, ActiveBoatIdDefault);
                Boat activeBoat;
                // Looks nothing up when there are no boats or no stored ID. Otherwise it takes the
                // first boat whose ID matches, or null when none does. For example, a stored ID
                // matching the second of two boats returns that boat, while the ID of a boat no
                // longer in the list returns null.
                if (AllBoats.Count>0 && activeBoatId!=null)
                {
                    activeBoat = AllBoats
                                    .Where(b => b.ID == activeBoatId)
                                    .FirstOrDefault();
                }
                else
                {
                    activeBoat = null;
                }
                // A null result is cached too, so a missing active boat is not looked up again
                // until the setter runs.
                ActiveBoatCacheUpdated = true;
                ActiveBoatCachedValue = activeBoat;
                return activeBoat;
            }
            set
            {
                // Writes only when nothing is cached yet or the new value differs under !=. An
                // unchanged assignment neither touches storage nor raises the event.
                if (!ActiveBoatCacheUpdated ||
                    (ActiveBoatCacheUpdated && ActiveBoatCachedValue != value))
                {
                    if (value != null)
                    {
                        AppSettings.AddOrUpdateValue(ActiveBoatIdKey, value.ID);
                    }
                    else
                    {
                        // Null removes the stored ID, so the next process start also resolves to
                        // no active boat.
                        AppSettings.Remove(ActiveBoatIdKey);
                    }
                    ActiveBoatCacheUpdated = true;
                    ActiveBoatCachedValue = value;
                    // Raised after the cache is updated, so handlers that read ActiveBoat see the
                    // new value.
                    PreferenceActiveBoatChanged?.Invoke(null, null);
                }
            }
        }
        #endregion

        #region Gauges
        /// <summary>
        /// Reached only through the gauge get and set helpers below. Uses the same load-or-create
        /// pattern as AllBoats: a missing key yields a new GaugeConfiguration, which is persisted
        /// immediately.
        /// </summary>
        static GaugeConfiguration _gaugeConfiguration
        {
            get
            {
                if (GaugeConfigurationCacheHash != null)
                {
                    return GaugeConfigurationCachedValue;
                }
                var configs_json = AppSettings.GetValueOrDefault(GaugeConfigurationKey, GaugeConfigurationDefault);
                GaugeConfiguration configs;
                if (configs_json != null)
                {
                    configs = JsonConvert.DeserializeObject<GaugeConfiguration>(configs_json);
                }
                else
                {
                    configs = new GaugeConfiguration();
                    // Persists the new configuration through the setter before its hash is taken
                    // below.
                    _gaugeConfiguration = configs;
                }

                GaugeConfigurationCacheHash = configs.GetHashCodeFromNullable();
                GaugeConfigurationCachedValue = configs;
                return configs;
            }
            set
            {
                // ShouldUpdateCache compares the stored hash with the new value. When it reports
                // no change, nothing is written, but the cache and hash are still replaced below.
                if (GaugeConfigurationCacheHash.ShouldUpdateCache(value))
                {
                    if (value != null)
                    {
                        var configs_json = JsonConvert.SerializeObject(value);
                        AppSettings.AddOrUpdateValue(GaugeConfigurationKey, configs_json);
                    }
                    else
                    {
                        // Assigning null deletes the key, so the next load after the process
                        // restarts creates and stores a fresh configuration.
                        AppSettings.Remove(GaugeConfigurationKey);
                    }
                }

                GaugeConfigurationCacheHash = value.GetHashCodeFromNullable();
                GaugeConfigurationCachedValue = value;
            }
        }

        /// <summary>
        /// Compact gauge layout keyed by an int position. It uses the same load-or-create,
        /// hash-compared persistence as _gaugeConfiguration.
        /// </summary>
        static GaugeCompactConfiguration _gaugeCompactConfiguration
        {
            get
            {
                if (GaugeCompactConfigurationCacheHash != null)
                {
                    return GaugeCompactConfigurationCachedValue;
                }
                var configs_json = AppSettings.GetValueOrDefault(GaugeCompactConfigurationKey, GaugeCompactConfigurationDefault);
                GaugeCompactConfiguration configs;
                if (configs_json != null)
                {
                    configs = JsonConvert.DeserializeObject<GaugeCompactConfiguration>(configs_json);
                }
                else
                {
                    configs = new GaugeCompactConfiguration();
                    // Persists the new compact configuration before its hash is taken.
                    _gaugeCompactConfiguration = configs;
                }

                GaugeCompactConfigurationCacheHash = configs.GetHashCodeFromNullable();
                GaugeCompactConfigurationCachedValue = configs;
                return configs;
            }
            set
            {
                if (GaugeCompactConfigurationCacheHash.ShouldUpdateCache(value))
                {
                    if (value != null)
                    {
                        var configs_json = JsonConvert.SerializeObject(value);
                        AppSettings.AddOrUpdateValue(GaugeCompactConfigurationKey, configs_json);
                    }
                    else
                    {
                        // Null deletes the key, so a later fresh load recreates the default.
                        AppSettings.Remove(GaugeCompactConfigurationKey);
                    }
                }

                GaugeCompactConfigurationCacheHash = value.GetHashCode();
                GaugeCompactConfigurationCachedValue = value;
            }
        }
        #endregion

        #region Trip Computers
        /// <summary>
        /// Trip computer layout keyed by TripComputerPosition. It uses the same load-or-create,
        /// hash-compared persistence as the gauge configurations.
        /// </summary>
        static TripComputerConfiguration _tripComputerConfiguration
        {
            get
            {
                if (TripComputerConfigurationCacheHash != null)
                {
                    return TripComputerConfigurationCachedValue;
                }
                var configs_json = AppSettings.GetValueOrDefault(TripComputerConfigurationKey, TripComputerConfigurationDefault);
                TripComputerConfiguration configs;
                if (configs_json != null)
                {
                    configs = JsonConvert.DeserializeObject<TripComputerConfiguration>(configs_json);
                }
                else
                {
                    configs = new TripComputerConfiguration();
                    // Persists the new configuration before its hash is taken.
                    _tripComputerConfiguration = configs;
                }

                TripComputerConfigurationCacheHash = configs.GetHashCodeFromNullable();
                TripComputerConfigurationCachedValue = configs;
                return configs;
            }
            set
            {
                if (TripComputerConfigurationCacheHash.ShouldUpdateCache(value))
                {
                    if (value != null)
                    {
                        var configs_json = JsonConvert.SerializeObject(value);
                        AppSettings.AddOrUpdateValue(TripComputerConfigurationKey, configs_json);
                    }
                    else
                    {
                        AppSettings.Remove(TripComputerConfigurationKey);
                    }
                }

                TripComputerConfigurationCacheHash = value.GetHashCodeFromNullable();
                TripComputerConfigurationCachedValue = value;
            }
        }

        /// <summary>
        /// Compact trip computer layout keyed by an int position. It follows the same pattern as
        /// _tripComputerConfiguration.
        /// </summary>
        static TripComputerCompactConfiguration _tripComputerCompactConfiguration
        {
            get
            {
                if (TripComputerCompactConfigurationCacheHash != null)
                {
                    return TripComputerCompactConfigurationCachedValue;
                }
                var configs_json = AppSettings.GetValueOrDefault(TripComputerCompactConfigurationKey, TripComputerCompactConfigurationDefault);
                TripComputerCompactConfiguration configs;
                if (configs_json != null)
                {
                    configs = JsonConvert.DeserializeObject<TripComputerCompactConfiguration>(configs_json);
                }
                else
                {
                    configs = new TripComputerCompactConfiguration();
                    // Persists the new compact configuration before its hash is taken.
                    _tripComputerCompactConfiguration = configs;
                }

                TripComputerCompactConfigurationCacheHash = configs.GetHashCodeFromNullable();
                TripComputerCompactConfigurationCachedValue = configs;
                return configs;
            }
            set
            {
                if (TripComputerCompactConfigurationCacheHash.ShouldUpdateCache(value))
                {
                    if (value != null)
                    {
                        var configs_json = JsonConvert.SerializeObject(value);
                        AppSettings.AddOrUpdateValue(TripComputerCompactConfigurationKey, configs_json);
                    }
                    else
                    {
                        AppSettings.Remove(TripComputerCompactConfigurationKey);
                    }
                }

                TripComputerCompactConfigurationCacheHash = value.GetHashCodeFromNullable();
                TripComputerCompactConfigurationCachedValue = value;
            }
        }
        #endregion

        #region Last valid value
        /// <summary>
        /// Per-boat last valid values, stored as one JSON object for all boats. It is read and
        /// written back by GetLastValidValue, SetLastValidValue and RemoveBoat.
        /// </summary>
        static LastValidValue _lastValidValue
        {
            get
            {
                if (LastValidValueCacheHash != null)
                {
                    return LastValidValueCachedValue;
                }
                var lastValidValue_json = AppSettings.GetValueOrDefault(LastValidValueKey, LastValidValueDefault);
                LastValidValue result;
                if (lastValidValue_json != null)
                {
                    result = JsonConvert.DeserializeObject<LastValidValue>(lastValidValue_json);
                }
                else
                {
                    result = new LastValidValue();
                    // Persists the empty container straight away, so the key exists from the first
                    // read on.
                    _lastValidValue = result;
                }

                LastValidValueCacheHash = result.GetHashCodeFromNullable();
                LastValidValueCachedValue = result;
                return result;
            }
            set
            {
                // Same hash-based decision as the gauge setters. It lets callers assign back the
                // same mutated instance and still have the change reach storage.
                if (LastValidValueCacheHash.ShouldUpdateCache(value))
                {
                    if (value != null)
                    {
                        var lastValidValue_json = JsonConvert.SerializeObject(value);
                        AppSettings.AddOrUpdateValue(LastValidValueKey, lastValidValue_json);
                    }
                    else
                    {
                        AppSettings.Remove(LastValidValueKey);
                    }
                }

                LastValidValueCacheHash = value.GetHashCodeFromNullable();
                LastValidValueCachedValue = value;
            }
        }
        #endregion

        #region Preferences
        /// <summary>
        /// Stored as the enum's int. With nothing stored, the getter yields Metric.
        /// </summary>
        public static OverallMeasurementSystem PreferenceOverallMeasurementSystem
        {
            get
            {
                if (PreferenceOverallMeasurementSystemCacheUpdated)
                {
                    return PreferenceOverallMeasurementSystemCachedValue;
                }
                // The stored int is cast back without a range check, so an int that matches no
                // member comes back as an unnamed enum value. The switches below send such a value
                // to their default branches.
                var overallMeasurementSystem =
                    (OverallMeasurementSystem)AppSettings.GetValueOrDefault(PreferenceOverallMeasurementSystemKey, (int)PreferenceOverallMeasurementSystemDefault);
                PreferenceOverallMeasurementSystemCacheUpdated = true;
                PreferenceOverallMeasurementSystemCachedValue = overallMeasurementSystem;
                return overallMeasurementSystem;
            }
            set
            {
                // Unlike the object settings, this setter updates the cache only when it writes,
                // and only then raises PreferenceOverallMeasurementSystemChanged.
                if (!PreferenceOverallMeasurementSystemCacheUpdated ||
                    (PreferenceOverallMeasurementSystemCacheUpdated && PreferenceOverallMeasurementSystemCachedValue != value))
                {
                    AppSettings.AddOrUpdateValue(PreferenceOverallMeasurementSystemKey, (int)value);
                    PreferenceOverallMeasurementSystemCacheUpdated = true;
                    PreferenceOverallMeasurementSystemCachedValue = value;
                    PreferenceOverallMeasurementSystemChanged?.Invoke(null, null);
                }
            }
        }

        /// <summary>
        /// Stored as the enum's int. With nothing stored, the getter yields Nautical.
        /// </summary>
        public static DistanceMeasurementSystem PreferenceDistanceMeasurementSystem
        {
            get
            {
                if (PreferenceDistanceMeasurementSystemCacheUpdated)
                {
                    return PreferenceDistanceMeasurementSystemCachedValue;
                }
                var distanceMeasurementSystem =
                    (DistanceMeasurementSystem)AppSettings.GetValueOrDefault(PreferenceDistanceMeasurementSystemKey, (int)PreferenceDistanceMeasurementSystemDefault);
                PreferenceDistanceMeasurementSystemCacheUpdated = true;
                PreferenceDistanceMeasurementSystemCachedValue = distanceMeasurementSystem;
                return distanceMeasurementSystem;
            }
            set
            {
                // A write and the PreferenceDistanceMeasurementSystemChanged event happen only on
                // a real change, or on the first set before anything is cached.
                if (!PreferenceDistanceMeasurementSystemCacheUpdated ||
                    (PreferenceDistanceMeasurementSystemCacheUpdated && PreferenceDistanceMeasurementSystemCachedValue != value))
                {
                    AppSettings.AddOrUpdateValue(PreferenceDistanceMeasurementSystemKey, (int)value);
                    PreferenceDistanceMeasurementSystemCacheUpdated = true;
                    PreferenceDistanceMeasurementSystemCachedValue = value;
                    PreferenceDistanceMeasurementSystemChanged?.Invoke(null, null);
                }
            }
        }

        /// <summary>
        /// Derived, not stored, and has no change event of its own, so listeners to the distance or
        /// overall change events should re-read it. The distance system is checked first, and the
        /// overall system matters only in the default branch. For example, the defaults (Metric
        /// overall, Nautical distance) give LitersPerNauticalMile, while Metric distance with
        /// Imperial overall gives GallonsPerKilometer.
        /// </summary>
        public static SelneVio.Shared.Units.UnitsRepresentation.Unit PreferenceFuelEconomyUnit
        {
            get
            {
                switch (PreferenceDistanceMeasurementSystem)
                {
                    case DistanceMeasurementSystem.Imperial:
                        return SelneVio.Shared.Units.UnitsRepresentation.Unit.MilesPerGallon;
                    case DistanceMeasurementSystem.Nautical:
                        return SelneVio.Shared.Units.UnitsRepresentation.Unit.LitersPerNauticalMile;
                    default:
                        {
                            if (PreferenceOverallMeasurementSystem == OverallMeasurementSystem.Imperial)
                            {
                                return SelneVio.Shared.Units.UnitsRepresentation.Unit.GallonsPerKilometer;
                            }
                            return SelneVio.Shared.Units.UnitsRepresentation.Unit.LitersPerKilometer;
                        }
                }
            }
        }

        /// <summary>
        /// Depends only on the overall system: Imperial gives GallonsPerHour, and every other value
        /// gives LitersPerHour.
        /// </summary>
        public static SelneVio.Shared.Units.UnitsRepresentation.Unit PreferenceFuelRateUnit
        {
            get
            {
                switch (PreferenceOverallMeasurementSystem)
                {
                    case OverallMeasurementSystem.Imperial:
                        return SelneVio.Shared.Units.UnitsRepresentation.Unit.GallonsPerHour;
                    default:
                        return SelneVio.Shared.Units.UnitsRepresentation.Unit.LitersPerHour;
                }
            }
        }

        /// <summary>
        /// Imperial gives Miles and Nautical gives Nm. Metric, or any unnamed stored value, falls
        /// to Kilometers.
        /// </summary>
        public static SelneVio.Shared.Units.UnitsRepresentation.Unit PreferenceDistanceUnit
        {
            get
            {
                switch (PreferenceDistanceMeasurementSystem)
                {
                    case DistanceMeasurementSystem.Imperial:
                        return SelneVio.Shared.Units.UnitsRepresentation.Unit.Miles;
                    case DistanceMeasurementSystem.Nautical:
                        return SelneVio.Shared.Units.UnitsRepresentation.Unit.Nm;
                    default:
                        return SelneVio.Shared.Units.UnitsRepresentation.Unit.Kilometers;
                }
            }
        }

        /// <summary>
        /// Imperial overall gives Feet, and every other value gives Meters. The distance system
        /// plays no part here.
        /// </summary>
        public static SelneVio.Shared.Units.UnitsRepresentation.Unit PreferenceDepthUnit
        {
            get
            {
                switch (PreferenceOverallMeasurementSystem)
                {
                    case OverallMeasurementSystem.Imperial:
                        return SelneVio.Shared.Units.UnitsRepresentation.Unit.Feet;
                    default:
                        return SelneVio.Shared.Units.UnitsRepresentation.Unit.Meters;
                }
            }
        }

        /// <summary>
        /// Imperial overall gives Gallons, and every other value gives Liters.
        /// </summary>
        public static SelneVio.Shared.Units.UnitsRepresentation.Unit PreferenceFluidUnit
        {
            get
            {
                switch (PreferenceOverallMeasurementSystem)
                {
                    case OverallMeasurementSystem.Imperial:
                        return SelneVio.Shared.Units.UnitsRepresentation.Unit.Gallons;
                    default:
                        return SelneVio.Shared.Units.UnitsRepresentation.Unit.Liters;
                }
            }
        }

        /// <summary>
        /// Stored as the enum's int. With nothing stored, the getter yields knots.
        /// </summary>
        public static SpeedMeasurementSystem PreferenceSpeedMeasurementSystem
        {
            get
            {
                if (PreferenceSpeedMeasurementSystemCacheUpdated)
                {
                    return PreferenceSpeedMeasurementSystemCachedValue;
                }
                var speedMeasurementSystem =
                    (SpeedMeasurementSystem)AppSettings.GetValueOrDefault(PreferenceSpeedMeasurementSystemKey, (int)PreferenceSpeedMeasurementSystemDefault);
                PreferenceSpeedMeasurementSystemCacheUpdated = true;
                PreferenceSpeedMeasurementSystemCachedValue = speedMeasurementSystem;
                return speedMeasurementSystem;
            }
            set
            {
                // A write and the PreferenceSpeedMeasurementSystemChanged event happen only on a
                // real change, or on the first set before anything is cached.
                if (!PreferenceSpeedMeasurementSystemCacheUpdated ||
                    (PreferenceSpeedMeasurementSystemCacheUpdated && PreferenceSpeedMeasurementSystemCachedValue != value))
                {
                    AppSettings.AddOrUpdateValue(PreferenceSpeedMeasurementSystemKey, (int)value);
                    PreferenceSpeedMeasurementSystemCacheUpdated = true;
                    PreferenceSpeedMeasurementSystemCachedValue = value;
                    PreferenceSpeedMeasurementSystemChanged?.Invoke(null, null);
                }
            }
        }

        /// <summary>
        /// Stored as a bool. With nothing stored, the getter yields true.
        /// </summary>
        public static bool PreferenceHeadingCompass
        {
            get
            {
                if (PreferenceHeadingCompassCacheUpdated)
                {
                    return PreferenceHeadingCompassCachedValue;
                }
                var headingCompass = AppSettings.GetValueOrDefault(PreferenceHeadingCompassKey, PreferenceHeadingCompassDefault);
                PreferenceHeadingCompassCacheUpdated = true;
                PreferenceHeadingCompassCachedValue = headingCompass;
                return headingCompass;
            }
            set
            {
                // A write and the PreferenceHeadingCompassChanged event happen only on a real
                // change, or on the first set before anything is cached.
                if (!PreferenceHeadingCompassCacheUpdated ||
                    (PreferenceHeadingCompassCacheUpdated && PreferenceHeadingCompassCachedValue != value))
                {
                    AppSettings.AddOrUpdateValue(PreferenceHeadingCompassKey, value);
                    PreferenceHeadingCompassCacheUpdated = true;
                    PreferenceHeadingCompassCachedValue = value;
                    PreferenceHeadingCompassChanged?.Invoke(null, null);
                }
            }
        }
        #endregion

        #region First time use
        /// <summary>
        /// Same flag-cache pattern as the preferences, but raises no event. The cache is updated on
        /// every set, while storage is written only on a change or on the first set.
        /// </summary>
        public static bool FirstTimeUse
        {
            get
            {
                if (FirstTimeUseCacheUpdated)
                {
                    return FirstTimeUseCachedValue;
                }

                var firstTimeUse = AppSettings.GetValueOrDefault(FirstTimeUseKey, FirstTimeUseDefault);
                FirstTimeUseCacheUpdated = true;
                FirstTimeUseCachedValue = firstTimeUse;
                return firstTimeUse;
            }
            set
            {
                if (!FirstTimeUseCacheUpdated ||
                    (FirstTimeUseCacheUpdated && FirstTimeUseCachedValue != value))
                {
                    AppSettings.AddOrUpdateValue(FirstTimeUseKey, value);
                }
                FirstTimeUseCacheUpdated = true;
                FirstTimeUseCachedValue = value;
            }
        }
        #endregion

        #region Disclaimer
        /// <summary>
        /// Flag-cache pattern without an event. With nothing stored, it reads as false.
        /// </summary>
        public static bool DontShowDisclaimer
        {
            get
            {
                if (DontShowDisclaimerCacheUpdated)
                {
                    return DontShowDisclaimerCachedValue;
                }

                var dontShowDisclaimer = AppSettings.GetValueOrDefault(DontShowDisclaimerKey, DontShowDisclaimerDefault);
                DontShowDisclaimerCacheUpdated = true;
                DontShowDisclaimerCachedValue = dontShowDisclaimer;
                return dontShowDisclaimer;
            }
            set
            {
                if (!DontShowDisclaimerCacheUpdated ||
                    (DontShowDisclaimerCacheUpdated && DontShowDisclaimerCachedValue != value))
                {
                    AppSettings.AddOrUpdateValue(DontShowDisclaimerKey, value);
                }
                DontShowDisclaimerCacheUpdated = true;
                DontShowDisclaimerCachedValue = value;
            }
        }
        #endregion

        #region Bussiness logic
        #region Gauges
        /// <summary>
        /// Mutates the cached configuration's map through the indexer, which adds or replaces the
        /// entry for the position. It then assigns the same instance back so the setter's hash
        /// check can persist the change.
        /// </summary>
        public static void SetGaugeContentTypeForGaugePosition(GaugeContentType contentType, GaugePosition position)
        {
            var configuration = _gaugeConfiguration;
            configuration.GaugeContentTypeForGaugePositionDict[position] = contentType;
            _gaugeConfiguration = configuration;
        }

        /// <summary>
        /// Reads through the indexer with no fallback, so the position must already have an entry
        /// in the configuration.
        /// </summary>
        public static GaugeContentType GetGaugeContentTypeForGaugePosition(GaugePosition position)
        {
            return _gaugeConfiguration.GaugeContentTypeForGaugePositionDict[position];
        }

        /// <summary>
        /// Same read, mutate and assign-back sequence as SetGaugeContentTypeForGaugePosition, on
        /// the compact layout keyed by int.
        /// </summary>
        public static void SetCompactGaugeContentTypeForPosition(GaugeContentType contentType, int position)
        {
            var configuration = _gaugeCompactConfiguration;
            configuration.GaugeContentTypeForPositionDict[position] = contentType;
            _gaugeCompactConfiguration = configuration;
        }

        /// <summary>
        /// Reads the compact map directly, so the int position must already have an entry.
        /// </summary>
        public static GaugeContentType GetCompactGaugeContentTypeForPosition(int position)
        {
            return _gaugeCompactConfiguration.GaugeContentTypeForPositionDict[position];
        }
        #endregion
        #region Trip Computers
        /// <summary>
        /// Same read, mutate and assign-back sequence as the gauge setters, on the trip computer
        /// layout.
        /// </summary>
        public static void SetTripComputerContentTypeForTripComputerPosition(TripComputerContentType contentType, TripComputerPosition position)
        {
            var configuration = _tripComputerConfiguration;
            configuration.TripComputerContentTypeForTripComputerPositionDict[position] = contentType;
            _tripComputerConfiguration = configuration;
        }

        /// <summary>
        /// Reads through the indexer with no fallback, so the position must already have an entry.
        /// </summary>
        public static TripComputerContentType GetTripComputerContentTypeForTripComputerPosition(TripComputerPosition position)
        {
            return _tripComputerConfiguration.TripComputerContentTypeForTripComputerPositionDict[position];
        }

        /// <summary>
        /// Reverse lookup over the position-to-content map. Several positions can show the same
        /// content type, so it returns every matching position in the map's enumeration order, or
        /// an empty list when none match.
        /// </summary>
        public static List<TripComputerPosition> GetTripComputerPositionFor(TripComputerContentType contentType)
        {
            var configuration = _tripComputerConfiguration.TripComputerContentTypeForTripComputerPositionDict;
            var positions = configuration
                                .Where(pair => pair.Value == contentType)
                                .Select(pair => pair.Key);
            return positions.ToList();
        }

        /// <summary>
        /// Same read, mutate and assign-back sequence, on the compact trip computer layout keyed by
        /// int.
        /// </summary>
        public static void SetCompactTripComputerContentTypeForPosition(TripComputerContentType contentType, int position)
        {
            var configuration = _tripComputerCompactConfiguration;
            configuration.TripComputerContentTypeForPositionDict[position] = contentType;
            _tripComputerCompactConfiguration = configuration;
        }

        /// <summary>
        /// Reads the compact trip computer map directly, so the int position must already have an
        /// entry.
        /// </summary>
        public static TripComputerContentType GetCompactTripComputerContentTypeForPosition(int position)
        {
            return _tripComputerCompactConfiguration.TripComputerContentTypeForPositionDict[position];
        }
        #endregion
        #region Last valid value
        /// <summary>
        /// Delegates to LastValidValue.GetValueFrom for the given boat ID and type. Loading the
        /// container on first use persists an empty one if none is stored.
        /// </summary>
        public static double? GetLastValidValue(LastValidValue.LastValidValueType type, string boatId)
        {
            return _lastValidValue.GetValueFrom(type, boatId);
        }

        /// <summary>
        /// Reads the container, mutates it through LastValidValue.SetValue and assigns it back, the
        /// same sequence RemoveBoat uses, so the change reaches storage when the hash differs.
        /// </summary>
        public static void SetLastValidValue(LastValidValue.LastValidValueType type, double value, string boatId)
        {
            var lastValidValue = _lastValidValue;
            lastValidValue.SetValue(type, value, boatId);
            _lastValidValue = lastValidValue;
        }
        #endregion
        #endregion
        #endregion
    }
}
