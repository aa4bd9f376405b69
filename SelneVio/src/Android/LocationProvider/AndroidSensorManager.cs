/*
 * Turns the device rotation-vector sensor into compass headings for AndroidLocationManager.
 * Registration and unregistration go through the InternalCompassRequest event, whose handler is
 * attached only when the sensor exists, so on devices without one these calls raise no handler.
 * Each sample is converted to an azimuth in degrees and forwarded to
 * AndroidLocationManager.Current, at most once per 500 ms. The static
 * NoInternalSensorsSupportHeading event reports whether a heading is unavailable.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

using Android.Content;
using Android.Hardware;

using SelneVio.Platform.Helpers;
using SelneVio.Shared;
using SelneVio.Shared.Diagnostics;

namespace SelneVio.Android.LocationProvider
{
	class AndroidSensorManager : Java.Lang.Object, ISensorEventListener
	{
		public static event EventHandler<bool> NoInternalSensorsSupportHeading;

		private readonly SensorManager _sensorManager;
		private readonly Sensor _sensorRotationVector;
		protected readonly string Tag = "SensorManager";

		public event EventHandler<bool> InternalCompassRequest;

		public void SetSensorListener(bool set)
		{
			// True registers and false unregisters; the handler ignores repeats by checking
			// SensorManagerIsRegistered.
			InternalCompassRequest?.Invoke(null, set);
		}

		public double Azimuth { get; private set; }
		public bool SensorsAvailable { get; private set; }
		public bool SensorManagerIsRegistered { get; private set; }

		public AndroidSensorManager()
		{
			_sensorManager = (SensorManager)App.GetContext().GetSystemService("sensor");
			_sensorRotationVector = _sensorManager.GetDefaultSensor(SensorType.RotationVector);

			// Without the sensor the handler is never attached, and SensorManagerIsRegistered
			// stays false.
			if (_sensorRotationVector == null)
			{
				SensorsAvailable = false;
				return;
			}

			InternalCompassRequest += AndroidLocationManager_InternalCompassRequest;
			SensorsAvailable = true;
		}

		/// <summary>
		/// Throttle gate for SetNewAngle; registration opens it so the first sample goes through.
		/// </summary>
		bool _setNewCompassPositionDelayHasPassed = false;

		private void AndroidLocationManager_InternalCompassRequest(object sender, bool e)
		{
			if (!e)
			{
				if (!SensorManagerIsRegistered)
				{
					return;
				}

				SensorManagerIsRegistered = false;

				_sensorManager.UnregisterListener(this);
			}
			else
			{
				if (SensorManagerIsRegistered)
				{
					return;
				}

				// SensorDelay.Ui asks for a rate suited to updating the user interface.
				_sensorManager.RegisterListener(this, _sensorRotationVector, SensorDelay.Ui);
				SensorManagerIsRegistered = true;
				_setNewCompassPositionDelayHasPassed = true;
			}
		}

		public void UseInternalCompass()
		{
			NoInternalSensorsSupportHeading?.Invoke(null, false);

			InternalCompassRequest?.Invoke(null, true);
		}

		public void HeadingNotSupported(bool notSupported)
		{
			NoInternalSensorsSupportHeading?.Invoke(null, notSupported);
		}

		public void OnAccuracyChanged(Sensor sensor, SensorStatus accuracy)
		{
		}

		public void OnSensorChanged(SensorEvent e)
		{
			//Check the Type to see whether the sensor is Rotation_Vector
			if (e.Sensor.Type != SensorType.RotationVector)
				return;

			// Sixteen floats make the 4x4 form of the rotation matrix.
			float[] rotationMatrix = new float[16];
			SensorManager.GetRotationMatrixFromVector(rotationMatrix, e.Values.ToArray());

			float[] remappedRotationMatrix = new float[16];
			// Mapping X to X and Y to Y leaves the matrix unchanged, so the device's natural axes
			// are used.
			SensorManager.RemapCoordinateSystem(rotationMatrix, Axis.X, Axis.Y, remappedRotationMatrix);

			//Create a float array to store the rotation data
			float[] _orientationValues = new float[3];

			//Get the Actual Value and store it in our own float array
			SensorManager.GetOrientation(remappedRotationMatrix, _orientationValues);

			//Convert it to degree 
			Azimuth = (RadianToDegree(_orientationValues[0]) + 360) % 360;
			// GetOrientation gives the azimuth in radians from -π to π. For example, -π/2 becomes
			// -90, and (-90 + 360) % 360 = 270, so headings fall in [0, 360).
			SetNewAngle(Azimuth);
		}

		private static double RadianToDegree(double angle)
		{
			return angle * (180.0 / System.Math.PI);
		}

		/// <summary>
		/// The first sample after the gate opens is forwarded; samples arriving within the next 500
		/// ms are dropped, not queued.
		/// </summary>
		private async void SetNewAngle(double rotationInDegrees)
		{
			if (!_setNewCompassPositionDelayHasPassed)
			{
				return;
			}

			_setNewCompassPositionDelayHasPassed = false;

			AndroidLocationManager.Current.HandleHeadingUpdatesFromSensorManager(new HeadingUpdatedEventArgs(rotationInDegrees));

			// The sensor goes crazy at high speed of turn - wait some time before setting new position
			await Task.Delay(500);

			_setNewCompassPositionDelayHasPassed = true;
		}
	}
}
