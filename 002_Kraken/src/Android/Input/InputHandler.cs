/*
 * Bridges Android input into the engine. Mobile key events from the event service are re-raised at
 * once as the engine's key pressed and released events. Touch events are queued by
 * RegisterTouchEvent and replayed in Update as mouse press, release and move calls with button 0.
 * The queue is the only shared state and is locked on itself, so touches can be recorded on a
 * different thread from the one calling Update. Key state is not tracked, so GetPressedKeys
 * reports nothing.
 */
using System;
using System.Collections.Generic;
using Kraken.Core.Events;
using static Kraken.Core.Events.Defined;
using Kraken.Core.Input;
using static Kraken.Core.Input.Keyboard;
using static Kraken.Core.UsefulThings;

namespace Kraken.Android.Input
{
    [PreserveAttribute(AllMembers = true)]
    internal class InputHandler : Kraken.Core.Input.InputHandler
    {
        /// <summary>
        /// Event types
        /// </summary>
        public enum DelayedEvent
        {
            PRESS,
            RELEASE,
            MOVE
        }
        
        /// <summary>
        /// Each entry holds the touch kind and its x and y, and FIFO order keeps a press ahead of
        /// the release that follows it.
        /// </summary>
        readonly Queue<Tuple<DelayedEvent, float, float>> _DelayedEvents =
            new Queue<Tuple<DelayedEvent, float, float>>();

        public InputHandler()
        {
            EventsService.DefineEvent(Defined.Input.Mobile.OnMobileKeyPressed, EventsService.EventType.ENGINE);
            EventsService.DefineEvent(Defined.Input.Mobile.OnMobileKeyReleased, EventsService.EventType.ENGINE);

            EventsService.HookEvent(Defined.Input.Mobile.OnMobileKeyPressed, OnKeyPressed);
            EventsService.HookEvent(Defined.Input.Mobile.OnMobileKeyReleased, OnKeyReleased);
        }

        
        void OnKeyPressed(object data)
        {
            // The payload must be a Key; any other object makes the cast throw
            // InvalidCastException.
            RegisterKey(DelayedEvent.PRESS, (Key) data);
        }
        
        void OnKeyReleased (object data)
        {
            RegisterKey(DelayedEvent.RELEASE, (Key) data);
        }

        /// <summary>
        /// Triggers a keypress on the corresponding event bus
        /// </summary>
        /// <param name="type">Key state being registered</param>
        /// <param name="key">Key object</param>
        public void RegisterKey(DelayedEvent type, Key key)
        {
            // MOVE has no case here, so a key registered with it raises no event.
            switch (type) {
                case DelayedEvent.PRESS:
                    EventsService.TriggerEvent (Defined.Input.KeyPressed, key);
                    break;
                case DelayedEvent.RELEASE:
                    EventsService.TriggerEvent (Defined.Input.KeyReleased, key);
                    break;
            }
        }

        /// <inheritdoc />
        internal override List<Key> GetPressedKeys()
        {
            // A fresh empty list on every call, since key state is not tracked here.
            return new List<Key>();
        }
        
        internal override void Update()
        {
            // The lock is held for the whole drain, so RegisterTouchEvent calls from other threads
            // wait until every queued touch has been dispatched.
            lock (_DelayedEvents)
            {
                while (_DelayedEvents.Count > 0)
                {
                    var evt = _DelayedEvents.Dequeue();
                    switch (evt.Item1)
                    {
                        case DelayedEvent.PRESS:
                            Kraken.Core.Input.InputManager.TriggerMousePress(evt.Item2, evt.Item3, 0);
                            break;
                        case DelayedEvent.RELEASE:
                            Kraken.Core.Input.InputManager.TriggerMouseRelease(evt.Item2, evt.Item3, 0);
                            break;
                        case DelayedEvent.MOVE:
                            Kraken.Core.Input.InputManager.TriggerMouseMove(evt.Item2, evt.Item3, 0);
                            break;
                        default:
                            // Reached only for a DelayedEvent value outside the three named
                            // members, such as one cast from an integer.
                            throw new ArgumentOutOfRangeException();
                    }
                }
            }
        }

        public void RegisterTouchEvent(DelayedEvent type, float x, float y)
        {
            lock (_DelayedEvents)
            {
                _DelayedEvents.Enqueue(new Tuple<DelayedEvent,float,float>(type, x, y));
            }
        }

        public override void Dispose()
        {
        }
    }
}
