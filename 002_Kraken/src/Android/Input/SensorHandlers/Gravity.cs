/*
 * Listens to the device accelerometer and republishes each reading as a three-float
 * GravitySensorChange engine event, which the constructor defines and Dispose removes. Resume
 * registers the listener with the sensor manager and Pause unregisters it, so readings arrive only
 * between those calls.
 */
using Android.Content;
using Android.Hardware;
using Android.Runtime;
using Kraken.Android.Input;
using Kraken.Core.Events;
using static Kraken.Core.Events.Defined;

namespace Kraken.Android.Input.SensorHandlers
{
    [PreserveAttribute(AllMembers = true)]
    class Gravity : Java.Lang.Object, ISensorEventListener
    {
        readonly Context _ApplicationContext;

        public Gravity (Context applicationContext) {
            _ApplicationContext = applicationContext;
            
            EventsService.DefineEvent(Defined.Input.Mobile.GravitySensorChange, EventsService.EventType.ENGINE);
        }
        
        /// <summary>
        /// Undefines the event only while it is still registered, so repeated calls skip the
        /// undefine; as a hiding member it runs only when called through a Gravity reference.
        /// </summary>
        public new void Dispose()
        {
            if (EventsService.IsEventRegistered(Defined.Input.Mobile.GravitySensorChange))
                EventsService.UnDefineEvent(Defined.Input.Mobile.GravitySensorChange);
        }

        public void OnAccuracyChanged (Sensor sensor, [GeneratedEnum] SensorStatus accuracy) { }
        
        public void OnSensorChanged (SensorEvent e)
        {
            // Resume also registers for orientation readings, but only accelerometer readings pass
            // this check.
            if (e.Sensor.Type == SensorType.Accelerometer) {
                try {
                    // Axes are swapped and scaled, so readings [2, 5, 9.8] become [-1.5, -0.2,
                    // 0.98]; exceptions from building or dispatching the event are swallowed.
                    EventsService.TriggerEvent (Defined.Input.Mobile.GravitySensorChange,
                        new float[] {-e.Values[1] * .3f, -e.Values[0] * .1f, e.Values[2] * .1f});
                } catch {
                    // ignored
                }
            }
        }

        public void Pause () {
            var sensorManager = (SensorManager) _ApplicationContext.GetSystemService ("sensor");
            sensorManager.UnregisterListener (this);
        }

        public void Resume () {
            var sensorManager = (SensorManager) _ApplicationContext.GetSystemService ("sensor");
            var sensor = sensorManager.GetDefaultSensor (SensorType.Accelerometer);
            sensorManager.RegisterListener (this, sensor, SensorDelay.Game);
            sensorManager.RegisterListener (this, sensorManager.GetDefaultSensor (SensorType.Orientation), SensorDelay.Game);
        }
    }
}
