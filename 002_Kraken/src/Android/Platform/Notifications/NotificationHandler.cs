/*
 * Schedules and cancels local notifications by arming an AlarmManager alarm that later sends a
 * broadcast to NotificationReceiver. The title, text, icon and launch action travel with that
 * broadcast as intent extras. RequestCode turns each id into a fixed number, so creating and
 * cancelling the same id reach the same pending intent and alarm. Alongside each alarm,
 * _ActiveNotifications keeps one entry per id with its expected fire time, and both methods update
 * it. Scheduling stops early when _Enabled is false; cancelling does not check that flag.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using Kraken.Core.Platform.Objects;
using System.Linq;

namespace Kraken.Android.Platform.Notifications
{
    public class NotificationHandler : Kraken.Core.Platform.Objects.NotificationHandler
    {
        public override void CreateNotification(string id, string title, string description, System.TimeSpan fireAfter)
        {
            // When disabled, no alarm or list entry is made, and an alarm already set for the same
            // id stays armed.
            if (!_Enabled)
            {
                return;
            }


            Intent intent = new Intent(KrakenActivity.GetSingleton(), typeof(NotificationReceiver));
            intent.PutExtra("message", description);
            intent.PutExtra("title", title);
            intent.PutExtra("iconid", KrakenActivity.GetSingleton().GetNotificationIcon());
            intent.PutExtra("activitylauncher", KrakenActivity.GetSingleton().GetActivityStartAction());

            // The request code is derived from the id, so each id has its own pending intent and a
            // new one replaces only the extras and the alarm of the same id.
            PendingIntent pendingIntent = PendingIntent.GetBroadcast(KrakenActivity.GetSingleton(), RequestCode(id), intent, PendingIntentFlags.UpdateCurrent);
            AlarmManager alarmManager = (AlarmManager)KrakenActivity.GetSingleton().GetSystemService(Context.AlarmService);
            // The delay is added to time since boot, so 90 seconds adds 90000 ms to the current
            // elapsed time. This alarm type does not wake a sleeping device; the alarm is
            // delivered once the device is awake.
            alarmManager.Set(AlarmType.ElapsedRealtime, SystemClock.ElapsedRealtime() + (long)fireAfter.TotalMilliseconds, pendingIntent);

            // Remove any previous notifications
            _ActiveNotifications.RemoveAll(a => a.ID.Equals(id));
            // The stored fire time uses the wall clock, while the alarm itself uses elapsed time
            // since boot.
            _ActiveNotifications.Add(new Notification(id, title, description, global::System.DateTime.Now + fireAfter));

        }

        public override void CancelNotification(string id, string title, string description)
        {
            Intent intent = new Intent(KrakenActivity.GetSingleton(), typeof(NotificationReceiver));
            intent.PutExtra("message", description);
            intent.PutExtra("title", title);
            intent.PutExtra("iconid", KrakenActivity.GetSingleton().GetNotificationIcon());
            intent.PutExtra("activitylauncher", KrakenActivity.GetSingleton().GetActivityStartAction());

            NotificationManager notificationManager = (NotificationManager)KrakenActivity.GetSingleton().GetSystemService(Context.NotificationService);
            // CancelAll clears every notification already shown by the app, not only the one for
            // this id.
            notificationManager.CancelAll();

            // Matching the broadcast with the request code of this id cancels the alarm pending
            // for that id.
            PendingIntent pendingIntent = PendingIntent.GetBroadcast(KrakenActivity.GetSingleton(), RequestCode(id), intent, PendingIntentFlags.UpdateCurrent);
            pendingIntent.Cancel();

            AlarmManager alarmManager = (AlarmManager)KrakenActivity.GetSingleton().GetSystemService(Context.AlarmService);
            alarmManager.Cancel(pendingIntent);


            // Only the first match is removed; CreateNotification keeps at most one entry per id.
            Notification toRemove = _ActiveNotifications.FirstOrDefault(s => s.ID.Equals(id));
            if (toRemove != null)
            {
                _ActiveNotifications.Remove(toRemove);
            }
        }

        // Stable across process restarts, unlike string.GetHashCode.
        private static int RequestCode(string id)
        {
            // Worked example for id "ab": 17*31+97 = 624, then 624*31+98 = 19442. An empty id
            // gives 17. Overflow wraps inside unchecked. Two different ids can produce the same
            // code and then share one pending intent.
            int hash = 17;
            unchecked
            {
                foreach (char c in id)
                {
                    hash = hash * 31 + c;
                }
            }
            return hash;
        }
    }
}
