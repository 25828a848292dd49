/*
 * Keeps two snapshots of keyboard state, indexed by Key value: the state from the latest poll and
 * the state from the poll before it. InputManager.Update calls Update before it updates the
 * platform handler. Update moves the current snapshot into the previous one, rebuilds the current
 * one from the handler's pressed-key list, and then raises KeyPressed or KeyReleased for each key
 * whose state changed. The query methods only read these arrays, so IsKeyPressed and IsKeyReleased
 * stay true for exactly one Update after a change.
 */
using System.Collections.Generic;
using Kraken.Core.Events;

namespace Kraken.Core.Input
{
    /// <summary>
    ///     Gives access to keyboard inputs
    /// </summary>
    public static class Keyboard
    {
        /// <summary>
        /// State as of the previous Update, sized by LAST_KEY (130), so slots 0 to 129 cover every
        /// key value.
        /// </summary>
        private static readonly bool[] _LastPressedKeys = new bool[(int) Key.LAST_KEY];
        /// <summary>
        /// State as of the latest Update; only Update writes it.
        /// </summary>
        private static readonly bool[] _CurrentKeys    = new bool[(int) Key.LAST_KEY];

        /// <summary>
        /// Each value is also an array index, so it must stay below LAST_KEY. An alias such as
        /// L_SHIFT shares its number, and therefore its slot and its events, with the key it names.
        /// </summary>
        public enum Key
        {
            UNKNOWN       = 0,
            SHIFT_LEFT    = 1,
            L_SHIFT       = SHIFT_LEFT,
            SHIFT_RIGHT   = 2,
            R_SHIFT       = SHIFT_RIGHT,
            CONTROL_LEFT  = 3,
            L_CONTROL     = CONTROL_LEFT,
            CONTROL_RIGHT = 4,
            R_CONTROL     = CONTROL_RIGHT,
            ALT_LEFT      = 5,
            L_ALT         = ALT_LEFT,
            ALT_RIGHT     = 6,
            R_ALT         = ALT_RIGHT,
            WIN_LEFT      = 7,
            L_WIN         = WIN_LEFT,
            WIN_RIGHT     = 8,
            R_WIN         = WIN_RIGHT,
            MENU          = 9,
            F1            = 10,
            F2            = 11,
            F3            = 12,
            F4            = 13,
            F5            = 14,
            F6            = 15,
            F7            = 16,
            F8            = 17,
            F9            = 18,
            F10           = 19,
            F11           = 20,
            F12           = 21,
            F13           = 22,
            F14           = 23,
            F15           = 24,
            F16           = 25,
            F17           = 26,
            F18           = 27,
            F19           = 28,
            F20           = 29,
            F21           = 30,
            F22           = 31,
            F23           = 32,
            F24           = 33,
            F25           = 34,
            F26           = 35,
            F27           = 36,
            F28           = 37,
            F29           = 38,
            F30           = 39,
            F31           = 40,
            F32           = 41,
            F33           = 42,
            F34           = 43,
            F35           = 44,
            UP            = 45,
            DOWN          = 46,
            LEFT          = 47,
            RIGHT         = 48,
            ENTER         = 49,
            ESCAPE        = 50,
            SPACE         = 51,
            TAB           = 52,
            BACK_SPACE    = 53,
            BACK          = BACK_SPACE,
            INSERT        = 54,
            DELETE        = 55,
            PAGE_UP       = 56,
            PAGE_DOWN     = 57,
            HOME          = 58,
            END           = 59,
            CAPS_LOCK     = 60,
            SCROLL_LOCK   = 61,
            PRINT_SCREEN  = 62,
            PAUSE         = 63,
            NUM_LOCK      = 64,
            CLEAR         = 65,
            SLEEP         = 66,
            KEYPAD0       = 67,
            KEYPAD1       = 68,
            KEYPAD2       = 69,
            KEYPAD3       = 70,
            KEYPAD4       = 71,
            KEYPAD5       = 72,
            KEYPAD6       = 73,
            KEYPAD7       = 74,
            KEYPAD8       = 75,
            KEYPAD9       = 76,
            KEYPAD_DIVIDE = 77,
            KEYPAD_MULTIPLY = 78,
            KEYPAD_SUBTRACT = 79,
            KEYPAD_MINUS = KEYPAD_SUBTRACT,
            KEYPAD_ADD = 80,
            KEYPAD_PLUS = KEYPAD_ADD,
            KEYPAD_DECIMAL = 81,
            KEYPAD_ENTER = 82,
            A = 83,
            B = 84,
            C = 85,
            D = 86,
            E = 87,
            F = 88,
            G = 89,
            H = 90,
            I = 91,
            J = 92,
            K = 93,
            L = 94,
            M = 95,
            N = 96,
            O = 97,
            P = 98,
            Q = 99,
            R = 100,
            S = 101,
            T = 102,
            U = 103,
            V = 104,
            W = 105,
            X = 106,
            Y = 107,
            Z = 108,
            NUMBER0 = 109,
            NUMBER1 = 110,
            NUMBER2 = 111,
            NUMBER3 = 112,
            NUMBER4 = 113,
            NUMBER5 = 114,
            NUMBER6 = 115,
            NUMBER7 = 116,
            NUMBER8 = 117,
            NUMBER9 = 118,
            TILDE = 119,
            MINUS = 120,
            PLUS = 121,
            BRACKET_LEFT = 122,
            L_BRACKET = BRACKET_LEFT,
            BRACKET_RIGHT = 123,
            R_BRACKET = BRACKET_RIGHT,
            SEMICOLON = 124,
            QUOTE = 125,
            COMMA = 126,
            PERIOD = 127,
            SLASH = 128,
            BACK_SLASH = 129,
            /// <summary>
            /// Counts the keys and has no slot of its own, so a query with this value throws
            /// IndexOutOfRangeException. A new key needs a value below this one, or this number
            /// must be raised, because it sizes both arrays and bounds both loops in Update.
            /// </summary>
            LAST_KEY = 130
        }

        /// <summary>
        ///     Check if key is down
        /// </summary>
        /// <param name="k">Key</param>
        public static bool IsKeyDown (Key k)
        {
            // Stays true for every Update during which the key is held.
            return _CurrentKeys[(int) k];
        }

        /// <summary>
        ///     Check if key is up
        /// </summary>
        /// <param name="k">Key</param>
        public static bool IsKeyUp (Key k)
        {
            return !_CurrentKeys[(int) k];
        }

        /// <summary>
        ///     Check if key is pressed (Triggers only on state change)
        /// </summary>
        /// <param name="k">Key</param>
        public static bool IsKeyPressed (Key k)
        {
            // Edge test: a key held across three Updates reports true after the first and false
            // after the next two.
            return !_LastPressedKeys[(int) k] && _CurrentKeys[(int) k];
        }

        /// <summary>
        ///     Check if key is released (Triggers only on state change)
        /// </summary>
        /// <param name="k">Key</param>
        public static bool IsKeyReleased (Key k)
        {
            // Mirror of IsKeyPressed: true only for the Update in which the key went from down to
            // up.
            return _LastPressedKeys[(int) k] && !_CurrentKeys[(int) k];
        }

        internal static void Update ()
        {
            // The handler is set in InputManager.StaticInit, so calling Update before that throws
            // NullReferenceException.
            List<Key> pressedKeys = InputManager.GetInputHandler().GetPressedKeys();

            for (int i = 0; i < (int) Key.LAST_KEY; i++)
            {
                // The current value is copied before it is cleared, so the previous frame survives
                // for the edge tests and the events below.
                _LastPressedKeys[i] = _CurrentKeys[i];
                _CurrentKeys[i]     = false;
            }
            // A key listed twice sets the same slot twice and has no further effect, while a value
            // at or above LAST_KEY would throw.
            foreach (Key key in pressedKeys)
            {
                _CurrentKeys[(int) key] = true;
            }
            // Events fire only after the whole snapshot is rebuilt, so a handler that calls
            // IsKeyDown sees the new state for every key.
            for (int i = 0; i < (int) Key.LAST_KEY; i++)
            {
                // The two conditions exclude each other, so each changed key raises exactly one
                // event, and unchanged keys raise none.
                if (_LastPressedKeys[i] && !_CurrentKeys[i])
                    EventsService.TriggerEvent(Events.Defined.Input.KeyReleased, (Key)i);
                else if (!_LastPressedKeys[i] && _CurrentKeys[i])
                    EventsService.TriggerEvent(Events.Defined.Input.KeyPressed, (Key)i);
            }
        }
    }
}
