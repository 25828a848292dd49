using System;
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using System.Linq;
using Kraken.Core.Events;
using Kraken.Core.Interfaces;
using OpenTK;

namespace Kraken.Core.Input
{
    /// <summary>
    ///     This manager manages all inputs and delivers triggers to clients
    /// </summary>
    public static class InputManager
    {
        public delegate void MouseEvent (int x, int y);

        internal struct DelayedEvent
        {
            internal enum EventTypes
            {
                PRESS,
                RELEASE,
                MOVE,
                // A pointer outside the view: nothing is sent for it.
                HOVER
            }

            internal EventTypes EventType;
            // The platform's own event, e.g. Android's MotionEvent.
            internal object     Data;
            internal int        X;
            internal int        Y;
            internal int        Id;
        }

        #region Variables

        internal static readonly ConcurrentQueue<DelayedEvent> DelayedEvents = new ConcurrentQueue<DelayedEvent>();

        private static InputHandler _InputHandler;

        private static bool _IgnoreInput;

        #endregion

        #region Methods

        #region Init

        internal static void StaticInit ()
        {
            if (_InputHandler == null)
                _InputHandler =
#if __ANDROID__
                    new Android.AndroidInputHandler();
#endif
#if __IOS__
                    new iOS.IosInputHandler();
#endif
#if DESKTOP
                    new Desktop.DesktopInputHandler();
#endif
#if !__ANDROID__ && !__IOS__ && !DESKTOP
                    (InputHandler)Activator.CreateInstance(SystemTypes.InputInputHandler);
#endif
            EventsService.DefineEvent(Events.Defined.Input.MousePressed, EventsService.EventType.ENGINE);
            EventsService.DefineEvent(Events.Defined.Input.MouseReleased, EventsService.EventType.ENGINE);
            EventsService.DefineEvent(Events.Defined.Input.MouseMoved, EventsService.EventType.ENGINE);
            EventsService.DefineEvent(Events.Defined.Input.KeyPressed, EventsService.EventType.ENGINE);
            EventsService.DefineEvent(Events.Defined.Input.KeyReleased, EventsService.EventType.ENGINE);
        }

        #endregion

        #region Native Input

        private static readonly System.Collections.Generic.List <Tuple <int, Button>> _NativeButtonMap = new System.Collections.Generic.List<Tuple<int, Button>>();

        public static void AddNativeButtonMapping (int id, Button button)
        {
            if (_NativeButtonMap.FirstOrDefault (a => a.Item1 == id) == null)
            {
                _NativeButtonMap.Add (new Tuple<int, Button> (id, button));
            }
            else
            {
                ErrorManagement.Logger.Log(ErrorManagement.Logger.LogType.WARNING,$"Duplicate native button mapping for id {id}");
                _NativeButtonMap.RemoveAll (a => a.Item1 == id);
                _NativeButtonMap.Add (new Tuple<int, Button> (id, button));
            }
        }

        public static void RemoveNativeButtonMapping (int id, Button button)
        {
            button?.CancelPress ();
            _NativeButtonMap.RemoveAll (a => a != null && a.Item1 == id && a.Item2 == button);
        }

        public static void RemoveNativeButtonMapping (Button button)
        {
            button?.CancelPress ();
            _NativeButtonMap.RemoveAll (a => a != null && a.Item2 == button);
        }

        private static readonly System.Collections.Generic.Dictionary <int, bool> _NativeButtonState = new System.Collections.Generic.Dictionary<int, bool>();

        internal static void SetNativeButtonState (int id, bool state)
        {
            bool oldState;
            if (!_NativeButtonState.ContainsKey (id))
            {
                _NativeButtonState.Add (id, state);
                oldState = false;
            }
            else
            {
                oldState = _NativeButtonState [id];
            }

            // Check if we are pressing
            if (!oldState & state)
            {
                foreach (Tuple<int, Button> tuple in _NativeButtonMap.ToList ())
                {
                    if (tuple.Item1 == id)
                    {
                        if (tuple.Item2 != null && tuple.Item2.IsDisposed () == false)
                        {
                            bool handled;
                            tuple.Item2.OnMousePress (0, tuple.Item2.HitBox.Center (), out handled);
                        }
                    }
                }
            }
            else if (oldState && !state)
            {
                foreach (Tuple<int, Button> tuple in _NativeButtonMap.ToList ())
                {
                    if (tuple.Item1 == id)
                    {
                        if (tuple.Item2 != null && tuple.Item2.IsDisposed () == false)
                        {
                            tuple.Item2.OnMouseRelease (0, tuple.Item2.HitBox.Center ());
                        }
                    }
                }
            }
            _NativeButtonState [id] = state;
        }

        #endregion

        #region InputHandler

        internal static InputHandler GetInputHandler ()
        {
            return _InputHandler;
        }
        
        #endregion

        #region PressEvent

        internal class PressEvent : Object
        {
            internal float                  X;
            internal float                  Y;
            internal int                    Id;
            internal readonly System.Collections.Generic.List<IInputListener> PressedObjects;
            internal IHoverInputListener    HoverObject;

            internal PressEvent (float x, float y, int id, System.Collections.Generic.List<IInputListener> inputListeners)
            {
                X                          = x;
                Y                          = y;
                Id                         = id;
                PressedObjects             = inputListeners;
            }

            public void AddHoverObject (IHoverInputListener inputListener, float x, float y)
            {
                inputListener.StartHover (new Vector2 (x, y));
                HoverObject = inputListener;
            }

            public void ClearObjects ()
            {
                foreach (IInputListener inputListener in PressedObjects.ToList())
                {
                    inputListener.CancelPress ();
                }
                PressedObjects.Clear ();
            }

            public bool OnMove ()
            {
                foreach (IInputListener inputListener in PressedObjects.ToList ())
                {
                    if (!inputListener.OnMouseMove (Id, new Vector2(X, Y)))
                    {
                        inputListener.CancelPress ();
                        PressedObjects.Remove (inputListener);
                    }
                }

                return (PressedObjects.Count == 0);
            }

            public void OnRelease ()
            {
                // Trigger release event:
                foreach (IInputListener inputListener in PressedObjects.ToList ())
                {
                    inputListener.OnMouseRelease (Id, new Vector2(X, Y));
                }
                PressedObjects.Clear ();
            }

            public void RemoveHoverObject ()
            {
                HoverObject?.StopHover ();

                HoverObject = null;
            }

            public override void Dispose ()
            {
                if (PressedObjects != null)
                {
                    foreach (IInputListener inputListener in PressedObjects.ToList ())
                    {
                        inputListener.CancelPress ();
                    }
                    PressedObjects.Clear ();
                }

                HoverObject?.StopHover ();

                HoverObject = null;
            }
        }

        #endregion

        #region Events

        #region Input Manager Events

        internal static System.Collections.Generic.List<Tuple<int, Button>> GetNativeButtonMap()
        {
            return _NativeButtonMap;
        }

        #endregion

        #region Input Management

        private static readonly System.Collections.Generic.List<PressEvent> _CurrentPressEvents = new System.Collections.Generic.List<PressEvent>();

        private static readonly System.Collections.Generic.List<IInputListener> _RegisteredInputListeners =
            new System.Collections.Generic.List<IInputListener>();

        public static ReadOnlyCollection<IInputListener> RegisteredInputListeners
            => new ReadOnlyCollection<IInputListener>(_RegisteredInputListeners);

        public static void ClearInput ()
        {
            foreach (PressEvent pressEvent in _CurrentPressEvents.ToList())
            {
                pressEvent.ClearObjects();
            }
        }

        public static void ClearPressEvents ()
        {
            foreach (PressEvent pressEvent in _CurrentPressEvents.ToList())
            {
                pressEvent.Dispose ();
            }
            _CurrentPressEvents.Clear();
        }

        #endregion

        #region MyRegion

        internal static void Update ()
        {
            Keyboard.Update();
            _InputHandler.Update();
            DelayedEvent delayedEvent;
            while (DelayedEvents.TryDequeue(out delayedEvent))
            {
                switch (delayedEvent.EventType)
                {
                    case DelayedEvent.EventTypes.MOVE:
                        TriggerMouseMove (delayedEvent.X, delayedEvent.Y, delayedEvent.Id);
                        break;
                    case DelayedEvent.EventTypes.PRESS:
                        TriggerMousePress (delayedEvent.X, delayedEvent.Y, delayedEvent.Id);
                        break;
                    case DelayedEvent.EventTypes.RELEASE:
                        TriggerMouseRelease (delayedEvent.X, delayedEvent.Y, delayedEvent.Id);
                        break;
                }
            }
        }

        public static void ToggleInputLock (bool toLock)
        {
            _IgnoreInput = toLock;
        }

        public static bool GetInputLock ()
        {
            return _IgnoreInput;
        }

        #endregion

        #region IInputListener

        public static IInputListener GetInputListenerByName(string name)
        {
            lock (_RegisteredInputListeners)
            {
                return _RegisteredInputListeners.FirstOrDefault(b => b.Name == name);
            }
        }

        public static void RegisterInputListener (IInputListener inputListener)
        {
            lock (_RegisteredInputListeners)
            {
                _RegisteredInputListeners.Add(inputListener);
            }
        }

        public static void UnRegisterInputListener (IInputListener inputListener)
        {
            lock (_RegisteredInputListeners)
            {
                _RegisteredInputListeners.Remove(inputListener);
            }
        }

        #endregion

        #region Cleanup

        internal static void StaticDispose ()
        {
            foreach (PressEvent pressEvent in _CurrentPressEvents)
            {
                pressEvent.Dispose ();
            }
            _CurrentPressEvents.Clear ();

            lock (_RegisteredInputListeners)
            {
                _RegisteredInputListeners.Clear();
            }

            _InputHandler?.Dispose ();

            EventsService.UnDefineEvent(Events.Defined.Input.MousePressed);
            EventsService.UnDefineEvent(Events.Defined.Input.MouseReleased);
            EventsService.UnDefineEvent(Events.Defined.Input.KeyPressed);
            EventsService.UnDefineEvent(Events.Defined.Input.KeyReleased);
        }

        #endregion

        #region Trigger events

        internal static void TriggerDelayedMouseEvent (DelayedEvent delayedEvent)
        {
            DelayedEvents?.Enqueue (delayedEvent);
        }

        public static void TriggerMousePress (float x, float y, int id)
        {
            if (_IgnoreInput)
            {
                _CurrentPressEvents.Add(new PressEvent(x, y, id, new System.Collections.Generic.List<IInputListener>()));
                return;
            }
            EventsService.TriggerEvent(Events.Defined.Input.MousePressed, x, y, id);

            lock (_RegisteredInputListeners)
            {
                System.Collections.Generic.List<IInputListener> sortedPressObjects = _RegisteredInputListeners
                                                                                       .OrderByDescending(s => s.TouchPriority)
                                                                                       .ToList();

                sortedPressObjects.RemoveAll(s => !s.InputEnabled);

                Vector2 mousePos = new Vector2(x, y);

                System.Collections.Generic.List<IInputListener> pressedObjects =
                    new System.Collections.Generic.List<IInputListener>();
                foreach (IInputListener inputListener in sortedPressObjects.Where (s => s.PerformHitTest (mousePos)))
                {
                    bool handled;
                    if (inputListener.OnMousePress (id, mousePos, out handled))
                    {
                        pressedObjects.Add (inputListener);
                    }
                    if (handled)
                        break;
                }
                _CurrentPressEvents.Add (new PressEvent (x, y, id, pressedObjects));
            }
        }

        public static void TriggerMouseMove (float x, float y, int id)
        {
            if (_CurrentPressEvents.Any (s => s.Id == id))
            {
                PressEvent pressEvent = _CurrentPressEvents.First(s => s.Id == id);
                pressEvent.X          = x;
                pressEvent.Y          = y;
                if (_IgnoreInput)
                {
                    return;
                }
                if (pressEvent.OnMove ())
                {
                    // No pressed objects remain, check for hover
                    CheckHover ( pressEvent, x, y );
                }
            }
            if (_IgnoreInput)
            {
                return;
            }
            EventsService.TriggerEvent(Events.Defined.Input.MouseMoved, x, y, id);
        }

        private static void CheckHover(PressEvent pressEvent, float x, float y)
        {
            lock (_RegisteredInputListeners)
            {
                if (pressEvent.HoverObject != null)
                {
                    if (!pressEvent.HoverObject.PerformHitTest(new Vector2(x, y)))
                        pressEvent.RemoveHoverObject();
                }
                System.Collections.Generic.List<IHoverInputListener> hoverObjects =
                    _RegisteredInputListeners.OfType<IHoverInputListener>().ToList();

                if (hoverObjects.Any(s => s.HoverEnabled))
                {
                    // Find hover object
                    IHoverInputListener inputListener =
                        hoverObjects
                            .Where(s => s.HoverEnabled)
                            .OrderByDescending(s => s.TouchPriority)
                            .ToList()
                            .Where(s => s.PerformHitTest(new Vector2(x, y))).FirstOrDefault();

                    // Set new hover or update current
                    if (inputListener != null)
                    {
                        if (pressEvent.HoverObject != null && pressEvent.HoverObject != inputListener)
                        {
                            pressEvent.RemoveHoverObject();
                            pressEvent.AddHoverObject(inputListener, x, y);
                        }
                        else if (pressEvent.HoverObject != null)
                            pressEvent.HoverObject.OnHover(new Vector2(x, y));
                        else
                            pressEvent.AddHoverObject(inputListener, x, y);
                    }
                }
            }
        }

        public static void TriggerMouseRelease (float x, float y, int id)
        {
            if (_IgnoreInput)
            {
                PressEvent pressEvent = _CurrentPressEvents.FirstOrDefault (s => s.Id == id);
                if (pressEvent == null)
                    return;
                pressEvent.Dispose ();
                _CurrentPressEvents.Remove (pressEvent);
                return;
            }
            EventsService.TriggerEvent (Events.Defined.Input.MouseReleased, x, y, id);
            PressEvent releaseEvent = _CurrentPressEvents.FirstOrDefault (s => s.Id == id);
            if (releaseEvent != null)
            {
                releaseEvent.X = x;
                releaseEvent.Y = y;
                releaseEvent.OnRelease ();

                releaseEvent.Dispose ();
                _CurrentPressEvents.Remove (releaseEvent);
            }
            else
            {
                // Fallback disposing all remaining.
                foreach (PressEvent pressEvent in _CurrentPressEvents.ToList ())
                {
                    pressEvent.Dispose ();
                    _CurrentPressEvents.Remove (pressEvent);
                }
            }
        }

        #endregion

        #endregion

        #endregion
    }
}
