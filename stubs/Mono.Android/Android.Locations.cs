// Stand-in for the phone's position and orientation sensors: LocationManager hands the fixes the
// host's `location` command gives to the registered listeners; SensorManager turns the host's
// `heading` command into a rotation-vector reading for its listeners, with Android's rotation
// matrix and orientation math.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.Runtime;

namespace Android.Locations
{
    public partial class Location : Java.Lang.Object
    {
        float bearing;
        float accuracy;
        float speed;

        public Location(string provider)
        {
            Provider = provider;
        }

        public Location(Location other)
        {
            Provider = other.Provider;
            Latitude = other.Latitude;
            Longitude = other.Longitude;
            Altitude = other.Altitude;
            Time = other.Time;
            if (other.HasBearing)
            {
                Bearing = other.Bearing;
            }
            if (other.HasAccuracy)
            {
                Accuracy = other.Accuracy;
            }
            if (other.HasSpeed)
            {
                Speed = other.Speed;
            }
        }

        public string Provider { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double Altitude { get; set; }
        public long Time { get; set; }
        public bool HasBearing { get; private set; }
        public bool HasAccuracy { get; private set; }
        public bool HasSpeed { get; private set; }

        public float Bearing
        {
            get => bearing;
            set
            {
                bearing = (value % 360 + 360) % 360;
                HasBearing = true;
            }
        }

        public float Accuracy
        {
            get => accuracy;
            set
            {
                accuracy = value;
                HasAccuracy = true;
            }
        }

        public float Speed
        {
            get => speed;
            set
            {
                speed = value;
                HasSpeed = true;
            }
        }

        public void Reset()
        {
            Latitude = Longitude = Altitude = 0;
            Time = 0;
            bearing = accuracy = speed = 0;
            HasBearing = HasAccuracy = HasSpeed = false;
        }

        /// <summary>The great-circle distance in metres.</summary>
        public float DistanceTo(Location dest)
        {
            // Haversine on a sphere of radius 6371000 m, where Android's distanceTo works on the
            // WGS84 ellipsoid, so results differ slightly.
            const double radius = 6371000;
            double lat1 = Latitude * Math.PI / 180, lat2 = dest.Latitude * Math.PI / 180;
            double dLat = lat2 - lat1, dLon = (dest.Longitude - Longitude) * Math.PI / 180;
            double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Cos(lat1) * Math.Cos(lat2) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            return (float)(radius * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a)));
        }

    }

    public partial class LocationChangedEventArgs : EventArgs
    {
        public LocationChangedEventArgs(Location location)
        {
            Location = location;
        }

        public Location Location { get; }
    }

    public partial interface ILocationListener : IJavaObject
    {
        void OnLocationChanged(Location location);
        void OnProviderDisabled(string provider);
        void OnProviderEnabled(string provider);
        void OnStatusChanged(string provider, Availability status, Bundle extras);
    }

    public enum Availability
    {
        OutOfService = 0,
        TemporarilyUnavailable = 1,
        Available = 2,
    }

    public enum Accuracy
    {
        NoRequirement = 0,
        Fine = 1,
        Coarse = 2,
        High = 3,
        Medium = 2,
        Low = 1,
    }

    public partial class Criteria : Java.Lang.Object
    {
        public Accuracy Accuracy { get; set; }
    }

    /// <summary>One GPS provider, fed by the host's `location` command.</summary>
    public partial class LocationManager : Java.Lang.Object
    {
        public const string GpsProvider = "gps";
        public const string NetworkProvider = "network";
        public const string PassiveProvider = "passive";

        static readonly List<ILocationListener> listeners = new List<ILocationListener>();
        static Location last;

        /// <summary>
        /// Gives "gps" whatever the criteria and enabledOnly are, where Android chooses among the
        /// device's providers and can give null.
        /// </summary>
        public string GetBestProvider(Criteria criteria, bool enabledOnly) => GpsProvider;

        /// <summary>
        /// The provider argument is ignored: any provider gets the last fed fix, while Android
        /// keeps a last location per provider.
        /// </summary>
        public Location GetLastKnownLocation(string provider) => last == null ? null : new Location(last);

        /// <summary>
        /// provider, minTime and minDistance are ignored, so every listener gets every fix; Android
        /// delivers only the named provider's fixes and throttles them by time and distance.
        /// </summary>
        public void RequestLocationUpdates(string provider, long minTime, float minDistance, ILocationListener listener)
        {
            lock (listeners)
            {
                if (!listeners.Contains(listener))
                {
                    listeners.Add(listener);
                }
            }
        }

        public void RemoveUpdates(ILocationListener listener)
        {
            lock (listeners)
            {
                listeners.Remove(listener);
            }
        }

        /// <summary>A GPS fix (the host's `location LAT LON [BEARING]`), given to the listeners on the UI queue.</summary>
        public static void Feed(double latitude, double longitude, float? bearing)
        {
            var location = new Location(GpsProvider)
            {
                Latitude = latitude,
                Longitude = longitude,
                Accuracy = 5,
                Time = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
            };
            if (bearing.HasValue)
            {
                location.Bearing = bearing.Value;
            }
            if (last != null)
            {
                double seconds = (location.Time - last.Time) / 1000.0;
                location.Speed = seconds > 0 ? (float)(last.DistanceTo(location) / seconds) : 0;
            }
            else
            {
                location.Speed = 0;
            }
            last = location;
            Looper.MainLooper.Enqueue(() =>
            {
                List<ILocationListener> now;
                lock (listeners)
                {
                    now = listeners.ToList();
                }
                foreach (var listener in now)
                {
                    listener.OnLocationChanged(new Location(location));
                }
            });
        }

    }
}

namespace Android.Hardware
{
    public enum SensorType
    {
        Accelerometer = 1,
        MagneticField = 2,
        Orientation = 3,
        Gyroscope = 4,
        RotationVector = 11,
    }

    public enum SensorDelay
    {
        Fastest = 0,
        Game = 1,
        Ui = 2,
        Normal = 3,
    }

    public enum SensorStatus
    {
        Unreliable = 0,
        AccuracyLow = 1,
        AccuracyMedium = 2,
        AccuracyHigh = 3,
    }

    public enum Axis
    {
        X = 1,
        Y = 2,
        Z = 3,
        MinusX = 129,
        MinusY = 130,
        MinusZ = 131,
    }

    public partial class Sensor : Java.Lang.Object
    {
        internal Sensor(SensorType type)
        {
            Type = type;
        }

        public SensorType Type { get; }
    }

    public partial class SensorEvent : Java.Lang.Object
    {
        internal SensorEvent(Sensor sensor, float[] values)
        {
            Sensor = sensor;
            Values = values;
            // Nanoseconds of UTC wall-clock time, where Android's SensorEvent timestamp counts
            // nanoseconds since boot.
            Timestamp = DateTime.UtcNow.Ticks * 100;
        }

        public Sensor Sensor { get; }
        public IList<float> Values { get; }
        public long Timestamp { get; }
    }

    public partial interface ISensorEventListener : IJavaObject
    {
        void OnAccuracyChanged(Sensor sensor, SensorStatus accuracy);
        void OnSensorChanged(SensorEvent e);
    }

    /// <summary>Has a rotation-vector sensor; the host's `heading DEG` is its reading.</summary>
    public partial class SensorManager : Java.Lang.Object
    {
        static readonly Sensor rotationVector = new Sensor(SensorType.RotationVector);
        static readonly List<ISensorEventListener> listeners = new List<ISensorEventListener>();

        public Sensor GetDefaultSensor(SensorType type) => type == SensorType.RotationVector ? rotationVector : null;

        public bool RegisterListener(ISensorEventListener listener, Sensor sensor, SensorDelay rateUs)
        {
            lock (listeners)
            {
                if (!listeners.Contains(listener))
                {
                    listeners.Add(listener);
                }
            }
            // The listener is added even for a null sensor, where Android returns false without
            // registering it; the rate is ignored.
            return sensor != null;
        }

        public void UnregisterListener(ISensorEventListener listener)
        {
            lock (listeners)
            {
                listeners.Remove(listener);
            }
        }

        /// <summary>The phone points to the heading (degrees from north, clockwise): a rotation about the z axis.</summary>
        public static void FeedHeading(double degrees)
        {
            double half = -degrees * Math.PI / 360;
            var values = new[] { 0f, 0f, (float)Math.Sin(half), (float)Math.Cos(half) };
            Looper.MainLooper.Enqueue(() =>
            {
                List<ISensorEventListener> now;
                lock (listeners)
                {
                    now = listeners.ToList();
                }
                foreach (var listener in now)
                {
                    listener.OnSensorChanged(new SensorEvent(rotationVector, values));
                }
            });
        }

        public static void GetRotationMatrixFromVector(float[] r, float[] rotationVector)
        {
            float q1 = rotationVector[0], q2 = rotationVector[1], q3 = rotationVector[2];
            float q0;
            if (rotationVector.Length >= 4)
            {
                q0 = rotationVector[3];
            }
            else
            {
                q0 = 1 - q1 * q1 - q2 * q2 - q3 * q3;
                q0 = q0 > 0 ? (float)Math.Sqrt(q0) : 0;
            }
            float sqQ1 = 2 * q1 * q1, sqQ2 = 2 * q2 * q2, sqQ3 = 2 * q3 * q3;
            float q1Q2 = 2 * q1 * q2, q3Q0 = 2 * q3 * q0, q1Q3 = 2 * q1 * q3;
            float q2Q0 = 2 * q2 * q0, q2Q3 = 2 * q2 * q3, q1Q0 = 2 * q1 * q0;
            var m = new[]
            {
                1 - sqQ2 - sqQ3, q1Q2 - q3Q0, q1Q3 + q2Q0,
                q1Q2 + q3Q0, 1 - sqQ1 - sqQ3, q2Q3 - q1Q0,
                q1Q3 - q2Q0, q2Q3 + q1Q0, 1 - sqQ1 - sqQ2,
            };
            if (r.Length == 9)
            {
                Array.Copy(m, r, 9);
            }
            else
            {
                Array.Clear(r, 0, 16);
                for (int row = 0; row < 3; row++)
                {
                    Array.Copy(m, row * 3, r, row * 4, 3);
                }
                r[15] = 1;
            }
        }

        /// <summary>Only the identity remapping (X, Y) is done; it copies the matrix.</summary>
        public static bool RemapCoordinateSystem(float[] inR, Axis x, Axis y, float[] outR)
        {
            if (x != Axis.X || y != Axis.Y)
            {
                // Android remaps any valid axis pair and returns false for invalid ones; here
                // every pair other than (X, Y) throws.
                throw new NotSupportedException("RemapCoordinateSystem: only (X, Y)");
            }
            Array.Copy(inR, outR, Math.Min(inR.Length, outR.Length));
            return true;
        }

        public static float[] GetOrientation(float[] r, float[] values)
        {
            if (r.Length == 9)
            {
                values[0] = (float)Math.Atan2(r[1], r[4]);
                values[1] = (float)Math.Asin(-r[7]);
                values[2] = (float)Math.Atan2(-r[6], r[8]);
            }
            else
            {
                values[0] = (float)Math.Atan2(r[1], r[5]);
                values[1] = (float)Math.Asin(-r[9]);
                values[2] = (float)Math.Atan2(-r[8], r[10]);
            }
            return values;
        }
    }
}
