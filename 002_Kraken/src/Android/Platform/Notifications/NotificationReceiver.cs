/*
 * Runs when a scheduled alarm broadcast arrives and posts a notification built from the intent
 * extras. Tapping the notification opens the running activity's class when the activity singleton
 * exists, and otherwise an intent built from the stored action string. Every notification is
 * posted with id 0, so each new one replaces the one shown before.
 */
using Android.App;
using Android.Content;

namespace Kraken.Android.Platform.Notifications
{
    [BroadcastReceiver()]
    public class NotificationReceiver : BroadcastReceiver
    {

        public override void OnReceive(Context context, Intent intent)
        {   
            string message = intent.GetStringExtra("message");
            string title = intent.GetStringExtra("title");
            // A missing icon extra falls back to 0.
            int iconid = intent.GetIntExtra("iconid", 0);
            string activitylauncer = intent.GetStringExtra("activitylauncher");

            Intent intentAction = KrakenActivity.GetSingleton() != null ? new Intent(KrakenActivity.GetSingleton(), KrakenActivity.GetSingleton().Class) : new Intent(activitylauncer);
            PendingIntent pIntent = PendingIntent.GetActivity(context, 0, intentAction, PendingIntentFlags.CancelCurrent);

            NotificationManager notificationManager = (NotificationManager)context.GetSystemService(Context.NotificationService);

            Notification notification = new Notification.Builder(context)
                    .SetContentIntent(pIntent)
                    .SetContentTitle(title)
                    .SetContentText(message)
                    .SetSmallIcon(iconid)
                    .SetAutoCancel(true)
                    .Build();

            // The fixed id 0 means only one notification from this receiver is visible at a time.
            notificationManager.Notify(0, notification);
        }
    }
}
