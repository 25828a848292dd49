/*
 * A static, name-keyed event bus in which every lookup lower-cases the handle's name, so names are
 * matched without regard to case. An event must be defined before it can be hooked, triggered,
 * frozen or thawed, and those calls throw ArgumentException for a name that is not registered. A
 * trigger raised on a thread other than the game core's thread is queued. Update later replays it,
 * and otherwise the hooks run at once in the order they were added. Update also ticks the
 * registered timed callbacks, and the lock on _InternalEventsDb guards the dictionary, the
 * deferred queue and the timed-callback pass.
 */
#region Imports

using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using Kraken.Core.ErrorManagement;
using Kraken.Core.GameLogic;

#endregion

namespace Kraken.Core.Events
{
    /// <summary>
    /// Carries only a name, so two handles whose names differ only in case address the same
    /// registered event.
    /// </summary>
    public struct EventHandle
    {
        public readonly string Name;

        public EventHandle(string name)
        {
            Name = name;
        }
    }

    public static class EventsService
    {
        /*
         * Internal events data structure
         */

        private static readonly Dictionary<string, EventInstance> _InternalEventsDb = new Dictionary<string, EventInstance>();
        /// <summary>
        /// Holds triggers raised off the game thread until Update drains them; enqueue and dequeue
        /// both take the _InternalEventsDb lock.
        /// </summary>
        private static readonly Queue<DefferedEventTrigger> _DefferedEventTriggers = new Queue<DefferedEventTrigger>();
        /// <summary>
        /// Ticked by Update each frame; add, remove and contains here take no lock, while Update's
        /// pass over the list holds the _InternalEventsDb lock.
        /// </summary>
        private static readonly List<TimedCallback> _TimedCallbacks = new List<TimedCallback>();

        #region DefferedEventTrigger

        /// <summary>
        /// Keeps a trigger call's handle and payload so the call can be replayed later on the game
        /// thread.
        /// </summary>
        private class DefferedEventTrigger
        {
            public readonly object Data;
            public readonly EventHandle Handel;

            public DefferedEventTrigger(EventHandle handel, object data)
            {
                Handel = handel;
                Data = data;
            }
        }

        #endregion

        #region EventInstance

        /// <summary>
        /// One registered event: its hook list, its category and whether it is frozen. Dispose sets
        /// the inherited _Disposed flag and drops every hook.
        /// </summary>
        private class EventInstance : Object
        {
            public readonly List<Event> Events;
            public readonly EventType Type;
            public bool Frozen;

            public EventInstance(EventType type, List<Event> events, bool frozen = false)
            {
                Type = type;
                Events = events;
                Frozen = frozen;
            }

            public override void Dispose()
            {
                _Disposed = true;
                Events.Clear();
            }
        }

        #endregion

        /// <summary>
        /// Hook signature; data is whatever the trigger passed, which is null by default or an
        /// object[] from the params overload.
        /// </summary>
        public delegate void Event(object data);

        /// <summary>
        /// Of these, TriggerEvent checks only DEBUG; ENGINE and GAME events are fired and frozen in
        /// the same way by this code.
        /// </summary>
        public enum EventType
        {
            /// <summary>
            /// Only run when in debug mode
            /// </summary>
            DEBUG,
            /// <summary>
            /// Doesn't make sense to be frozen (and should always run)
            /// </summary>
            ENGINE,
            /// <summary>
            /// Always runs under normal circumstances but could be frozen by developer
            /// </summary>
            GAME,
        }

        #region Events Management

        /// <summary>
        /// A new entry starts unfrozen with no hooks; defining "Foo" after "foo" throws because
        /// both map to the same key.
        /// </summary>
        public static void DefineEvent(EventHandle theEvent, EventType type = EventType.GAME)
        {
            var key = theEvent.Name;
            key = key.ToLowerInvariant();

            lock (_InternalEventsDb)
            {
                if (_InternalEventsDb.ContainsKey(key))
                {
                    throw new ArgumentException(string.Format("An event with this name is already registered {0}", theEvent.Name), "theEvent");
                }
                _InternalEventsDb.Add(key, new EventInstance(type, new List<Event>(), false));
            }
        }

        /// <summary>
        /// The entry's hooks go with it. Deferred triggers already queued for this name will throw
        /// when Update replays them.
        /// </summary>
        public static void UnDefineEvent(EventHandle theEvent)
        {
            var key = theEvent.Name;
            key = key.ToLowerInvariant();

            lock (_InternalEventsDb)
            {
                if (!_InternalEventsDb.ContainsKey(key))
                {
                    throw new ArgumentException(string.Format("An event with this name is not registered {0}", theEvent.Name), "theEvent");
                }
                _InternalEventsDb.Remove(key);
            }
        }

        /// <summary>
        /// Appends without checking for duplicates, so a delegate hooked twice runs twice on every
        /// trigger.
        /// </summary>
        public static void HookEvent(EventHandle theEvent, Event function)
        {
            var key = theEvent.Name;
            key = key.ToLowerInvariant();

            EventInstance theEventInstance;

            lock (_InternalEventsDb)
            {
                if (!_InternalEventsDb.ContainsKey(key))
                {
                    throw new ArgumentException(string.Format("An event with this name is not registered {0}", theEvent.Name), "theEvent");
                }
                theEventInstance = _InternalEventsDb[key];
            }
            theEventInstance.Events.Add(function);
        }

        /// <summary>
        /// List.Remove drops only the first matching delegate; removing one that was never hooked
        /// does nothing and does not throw.
        /// </summary>
        public static void UnHookEvent(EventHandle theEvent, Event function)
        {
            var key = theEvent.Name;
            key = key.ToLowerInvariant();

            EventInstance theEventInstance;

            lock (_InternalEventsDb)
            {
                if (!_InternalEventsDb.ContainsKey(key))
                {
                    throw new ArgumentException(string.Format("An event with this name is not registered {0}", theEvent.Name), "theEvent");
                }
                theEventInstance = _InternalEventsDb[key];
            }
            theEventInstance.Events.Remove(function);
        }

        public static bool IsEventRegistered(EventHandle theEvent)
        {
            var key = theEvent.Name;
            key = key.ToLowerInvariant();

            lock (_InternalEventsDb)
            {
                if (!_InternalEventsDb.ContainsKey(key))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Triggers with several values, handed to the hooks as one object array.
        /// </summary>
        public static void TriggerEvent(EventHandle theEvent, params object[] data)
        {
            // The cast makes the call bind to the single-object overload rather than recurse here.
            // For example, TriggerEvent(h, 1, 2) hands hooks object[]{1, 2}, while a single
            // argument binds to the other overload directly.
            TriggerEvent(theEvent, (object)data);
        }

        /// <summary>
        /// Without a GameCore instance the trigger is silently dropped, including any deferred
        /// replay.
        /// </summary>
        public static void TriggerEvent(EventHandle theEvent, object data = null)
        {
            var theCore = GameCore.GetInstance();
            if (theCore == null)
            {
                return;
            }

            //-- Defer callbacks not on the game thread
            if (Thread.CurrentThread.ManagedThreadId != theCore.GameCoreThreadID)
            {
                lock (_InternalEventsDb)
                {
                    // Queued before any registration check, so an unknown name only throws later,
                    // inside Update on the game thread.
                    _DefferedEventTriggers.Enqueue(new DefferedEventTrigger(theEvent, data));
                }
                return;
            }

            if (Settings.GameLogic.EventsService.DebugLogVerbose)
            {
                Logger.LogDebug(string.Format("Event Triggered : {0}", theEvent.Name));
            }

            // Make case insensitive
            var key = theEvent.Name;
            key = key.ToLowerInvariant();

            EventInstance theEventInstance;

            lock (_InternalEventsDb)
            {
                if (!_InternalEventsDb.ContainsKey(key))
                {
                    throw new ArgumentException(string.Format("An event with this name is not registered {0}", theEvent.Name), "theEvent");
                }
                theEventInstance = _InternalEventsDb[key];
            }
            if (theEventInstance == null)
            {
                return;
            }
            // DEBUG events fire only while GameCore.Debug is set; otherwise the trigger returns
            // without calling hooks.
            if (theEventInstance.Type == EventType.DEBUG)
            {
                if (!GameCore.Debug)
                {
                    return;
                }
            }

            // Event was frozen, so don't fire it
            if (theEventInstance.Frozen)
            {
                return;
            }

            // Hooks run synchronously over the live list. A hook that hooks or unhooks this same
            // event while it fires makes the enumerator throw InvalidOperationException.
            foreach (var eventFunc in theEventInstance.Events)
            {
                eventFunc(data);
            }
        }

        /// <summary>
        /// While frozen, triggers return silently, including deferred ones replayed during that
        /// time, and hooks stay attached. ThawEvent clears the flag.
        /// </summary>
        public static void FreezeEvent(EventHandle theEvent)
        {
            var key = theEvent.Name;
            key = key.ToLowerInvariant();

            lock (_InternalEventsDb)
            {
                if (!_InternalEventsDb.ContainsKey(key))
                {
                    throw new ArgumentException(string.Format("An event with this name is not registered {0}", theEvent.Name), "theEvent");
                }
                _InternalEventsDb[key].Frozen = true;
            }
        }

        public static void ThawEvent(EventHandle theEvent)
        {
            var key = theEvent.Name;
            key = key.ToLowerInvariant();

            lock (_InternalEventsDb)
            {
                if (!_InternalEventsDb.ContainsKey(key))
                {
                    throw new ArgumentException(string.Format("An event with this name is not registered {0}", theEvent.Name), "theEvent");
                }
                _InternalEventsDb[key].Frozen = false;
            }
        }

        #endregion

        #region TimedCallbacks

        /// <summary>
        /// Contains uses the callback's equality, so registering the same callback twice throws
        /// instead of ticking it twice.
        /// </summary>
        internal static void AddTimedCallback(TimedCallback callback)
        {
            if (_TimedCallbacks.Contains(callback))
            {
                throw new ArgumentException("This TimedCallback is already registered");
            }

            _TimedCallbacks.Add(callback);
        }

        /// <summary>
        /// Throws if the callback is absent, unlike UnHookEvent, which ignores a missing hook.
        /// </summary>
        internal static void RemoveTimedCallback(TimedCallback callback)
        {
            if (!_TimedCallbacks.Contains(callback))
            {
                throw new ArgumentException("Given TimedCallback is not registered");
            }

            _TimedCallbacks.Remove(callback);
        }

        public static bool IsTimedCallbackRegistered(TimedCallback callback)
        {
            return _TimedCallbacks.Contains(callback);
        }

        #endregion

        #region Initalizer

        /// <summary>
        /// Clears every hook list and then every definition, so events must be defined again before
        /// use. The deferred queue and the timed callbacks are left as they are.
        /// </summary>
        internal static void StaticDispose()
        {
            lock (_InternalEventsDb)
            {
                foreach (var events in _InternalEventsDb)
                {
                    events.Value.Events.Clear();
                }
                _InternalEventsDb.Clear();
            }
        }

        #endregion

        /// <summary>
        /// Deferred triggers are drained before timed callbacks tick. The loop re-reads Count, so a
        /// trigger queued during the drain also runs in the same pass.
        /// </summary>
        internal static void Update(TimeSpan timeSinceUpdate)
        {
            // Deffered call backs
            while (_DefferedEventTriggers.Count > 0)
            {
                DefferedEventTrigger defferdCall;
                lock (_InternalEventsDb)
                {
                    defferdCall = _DefferedEventTriggers.Dequeue();
                }
                if (defferdCall != null)
                {
                    // If this throws for an undefined name, the exception leaves Update, and the
                    // triggers still queued wait for the next call.
                    TriggerEvent(defferdCall.Handel, defferdCall.Data);
                }
            }

            // TimedCallbacks
            lock (_InternalEventsDb)
            {
                // ToList iterates a snapshot, so a callback can add or remove timed callbacks
                // during its own Update without breaking the loop.
                foreach (var callback in _TimedCallbacks.ToList())
                {
                    // Each callback is given half the elapsed time. For example, a 16 ms frame
                    // (160000 ticks) becomes 80000 ticks, or 8 ms.
                    var ts = TimeSpan.FromTicks(timeSinceUpdate.Ticks / 2);
                    if (callback != null) callback.Update(ts);
                }
            }
        }
    }
}
