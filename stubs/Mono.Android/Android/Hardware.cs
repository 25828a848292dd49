// Stand-in for Android.Hardware sensors of Xamarin's Mono.Android: no sensor sends readings here; the host may push one through the manager.
using System.Collections.Generic;
using Android.Runtime;

namespace Android.Hardware
{
	public enum SensorType
	{
		Accelerometer = 1,
		Orientation = 3
	}

	public enum SensorDelay
	{
		Fastest = 0,
		Game = 1,
		Ui = 2,
		Normal = 3
	}

	public enum SensorStatus
	{
		Unreliable = 0,
		AccuracyLow = 1,
		AccuracyMedium = 2,
		AccuracyHigh = 3
	}

	public class Sensor : Java.Lang.Object
	{
		internal Sensor(SensorType type) { Type = type; }

		public SensorType Type { get; }
	}

	public class SensorEvent : Java.Lang.Object
	{
		public SensorEvent(Sensor sensor, IList<float> values)
		{
			Sensor = sensor;
			Values = values;
		}

		public Sensor Sensor { get; }

		public IList<float> Values { get; }
	}

	public interface ISensorEventListener : IJavaObject
	{
		void OnAccuracyChanged(Sensor sensor, [GeneratedEnum] SensorStatus accuracy);

		void OnSensorChanged(SensorEvent e);
	}

	public class SensorManager : Java.Lang.Object
	{
		readonly List<KeyValuePair<ISensorEventListener, Sensor>> _Listeners = new List<KeyValuePair<ISensorEventListener, Sensor>>();

		/// <summary>
		/// Any type gives a new sensor; Android gives null when the device has none.
		/// </summary>
		public Sensor GetDefaultSensor(SensorType type) { return new Sensor(type); }

		/// <summary>
		/// Always returns true and ignores the rate, where Android may return false.
		/// </summary>
		public bool RegisterListener(ISensorEventListener listener, Sensor sensor, SensorDelay rate)
		{
			lock (_Listeners) _Listeners.Add(new KeyValuePair<ISensorEventListener, Sensor>(listener, sensor));
			return true;
		}

		public void UnregisterListener(ISensorEventListener listener)
		{
			lock (_Listeners) _Listeners.RemoveAll(l => l.Key == listener);
		}

		/// <summary>Host side: delivers a reading to the listeners of that sensor type.</summary>
		public void Push(SensorType type, params float[] values)
		{
			List<KeyValuePair<ISensorEventListener, Sensor>> listeners;
			lock (_Listeners) listeners = new List<KeyValuePair<ISensorEventListener, Sensor>>(_Listeners);
			foreach (var l in listeners)
			{
				if (l.Value.Type == type) l.Key.OnSensorChanged(new SensorEvent(l.Value, values));
			}
		}
	}
}
