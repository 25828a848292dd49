/*
 * Abstract base for platform notification schedulers. Each constructed instance becomes the static
 * Singleton, and Dispose clears it. Subclasses implement creating and cancelling, and keep
 * scheduled entries in _ActiveNotifications, which IsNotificationActive searches by ID.
 */
using System;
using Object = Kraken.Core.Object;
using System.Collections.Generic;
using System.Linq;

namespace Kraken.Core.Platform.Objects
{
    public abstract class NotificationHandler : Object
    {
        protected class Notification 
        {
            internal string ID;
            internal string Title;
            internal string Description;
            internal DateTime TargetDateTime;

            internal Notification(string id, string title, string description, DateTime targetDateTime)
            {
                ID = id;
                Title = title;
                Description = description;
                TargetDateTime = targetDateTime;
            }
        }

        /// <summary>
        /// Holds the most recently constructed handler. Dispose sets it to null whichever instance
        /// it currently refers to.
        /// </summary>
        internal static NotificationHandler Singleton;
        protected readonly List<Notification> _ActiveNotifications = new List<Notification>();

        /// <summary>
        /// While false, CreateNotification schedules nothing.
        /// </summary>
        protected bool _Enabled = true;

        public NotificationHandler()
        {
            Singleton = this;
        }

        public override void Dispose()
        {
            _Disposed = true;
            Singleton = null;
        }

        public abstract void CreateNotification(string id, string title, string description, TimeSpan fireAfter);
        public abstract void CancelNotification(string id, string title, string description);

        public virtual bool IsNotificationActive(string id)
        {
            // string.Equals is an ordinal, case-sensitive match, so "Daily" and "daily" count as
            // different IDs.
            return _ActiveNotifications.Any(a => a.ID.Equals(id));
        }
    }
}
