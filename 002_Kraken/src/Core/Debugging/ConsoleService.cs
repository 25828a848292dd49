/*
 * Draws an on-screen log console: a translucent background sprite with a fixed stack of 55 text
 * rows, fed through a hook into Logger. Init builds the sprites and hooks the logger. AddLine
 * scrolls the row buffer and pushes it into the text printers. AdjustRendering sizes everything to
 * the chosen window, and Update toggles visibility on F12. StaticDispose unhooks the logger, frees
 * the sprites and sets a flag that makes the other entry points return early. One lock guards the
 * buffers because log messages can arrive from any thread.
 */
using System;
using Kraken.Core.Assets;
using Kraken.Core.ErrorManagement;
using Kraken.Core.Events;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Input;

namespace Kraken.Core.Debugging
{
    public static class ConsoleService
    {
        #region Variables

        /// <summary>
        /// Number of text rows. The printer, text and colour arrays all have this length.
        /// AdjustRendering spaces rows 18 units apart, so the rows start from 0 to 54 × 18 = 972
        /// units below the console's top.
        /// </summary>
        private const int LINES = 55;

        private static Sprite _Background = null;

        private static TextPrinter[] _ConsoleText = null;

        private static int _WindowID = 0;

        private static bool _Visible = false;
        private static bool _Disposed = false;
        /// <summary>
        /// Parallel to _ConsoleText: index 0 holds the newest line and index 54 the oldest.
        /// </summary>
        private static string[] _ScreenContents = null;
        private static Colour[] _ScreenContentsColour = null;
        private static bool _LogShowDebug = true;
        private static bool _LogShowNotice = true;


        private static readonly object _LockingObject = new object();

        #endregion

        #region Methods

        internal static void Init()
        {
            lock (_LockingObject)
            {
                _Disposed = false;
                // The background and the text rows use Z 99998 and 99999, one apart, which fixes
                // their layering relative to each other.
                _Background = new Sprite("System/WhitePixel", 0, 0, true)
                {
                    Z = 99998
                };
                _ConsoleText = new TextPrinter[LINES];
                _ScreenContents = new string[LINES];
                _ScreenContentsColour = new Colour[LINES];
                for (var i = 0; i < LINES; i++)
                {
                    _ConsoleText[i] = new TextPrinter(9999, TextureManager.GetDebugFontAddress(), null)
                    {
                        Z = 99999
                    };
                    _ScreenContents[i] = "";
                    _ScreenContentsColour[i] = Colour.White;
                }
                // Layout uses window 0 until SetRenderWindow picks another. The hook is added
                // last, inside the lock, so HandelLog can only run once the buffers exist.
                AdjustRendering();
                Logger.HookLogEvent(HandelLog);
            }
        }


        public static void SetRenderWindow(int id)
        {
            lock (_LockingObject)
            {
                if (_Disposed)
                {
                    return;
                }
                // An unknown id is rejected before _WindowID changes, so a bad call leaves the
                // previous layout in place.
                if (GraphicsManager.GetWindow(id) == null)
                {
                    throw new ArgumentOutOfRangeException("id");
                }
                _WindowID = id;
                AdjustRendering();
            }
        }

        public static void LogNoticeVisiblity(bool visible)
        {
            lock (_LockingObject)
            {
                _LogShowNotice = visible;
            }
        }

        public static void LogDebugVisiblity(bool visible)
        {
            lock (_LockingObject)
            {
                _LogShowDebug = visible;
            }
        }

        /// <summary>
        /// Maps each log level to a row colour. DEBUG and NOTICE lines are dropped here when their
        /// flags are off, separately from Logger's own filtering. WARNING, ERROR and CRITICAL
        /// always add a line, and any other value adds nothing.
        /// </summary>
        private static void HandelLog(Logger.LogType type, string message)
        {
            lock (_LockingObject)
            {
                if (_Disposed)
                {
                    return;
                }
                switch (type)
                {
                    case Logger.LogType.WARNING:
                        AddLine(message, new Colour(1f, 0.7f, 0.3f, 1f));
                        break;
                    case Logger.LogType.ERROR:
                        AddLine(message, new Colour(1f, 0.2f, 0.2f, 1f));
                        break;
                    case Logger.LogType.DEBUG:
                        if (_LogShowDebug)
                        {
                            AddLine(message, new Colour(0.9f, 0.9f, 1f, 1f));
                        }
                        break;
                    case Logger.LogType.NOTICE:
                        if (_LogShowNotice)
                        {
                            AddLine(message, new Colour(0.8f, 0.8f, 0.8f, 1f));
                        }
                        break;
                    case Logger.LogType.CRITICAL:
                        AddLine(message, new Colour(0.9f, 0f, 0f, 1f));
                        break;
                }
            }
        }

        internal static void Update(TimeSpan timeSinceUpdate)
        {
            // Acts on key release, so one press toggles once. _Visible is read outside the lock,
            // and SetVisiblity ignores a value that matches the current state.
            if (Keyboard.IsKeyReleased(Keyboard.Key.F12))
            {
                SetVisiblity(!_Visible);
            }
        }

        public static void AddLine(string line)
        {
            AddLine(line, Colour.White);
        }

        public static void AddLine(string line, Colour lineColour)
        {
            // Newlines become '\0' characters, so a multi-line message stays in one row instead of
            // spreading over several.
            line = line.Replace('\n', '\0');
            lock (_LockingObject)
            {
                if (_Disposed)
                {
                    return;
                }
                // Scrolls by copying each row down one place, starting from the bottom. This drops
                // the oldest row, 54, and frees row 0 for the new line.
                for (var i = LINES - 1; i > 0; i--)
                {
                    _ScreenContents[i] = _ScreenContents[i - 1];
                    _ScreenContentsColour[i] = _ScreenContentsColour[i - 1];
                }
                _ScreenContents[0] = line;
                _ScreenContentsColour[0] = lineColour;

                // Every printer is rewritten, not only row 0, because every row's content has
                // moved. Printers cleared by StaticDispose are skipped.
                for (var i = 0; i < LINES; i++)
                {
                    if (_ConsoleText[i] != null)
                    {
                        _ConsoleText[i].Text = _ScreenContents[i];
                        _ConsoleText[i].Colour = _ScreenContentsColour[i];
                    }
                }
            }
        }

        public static void SetVisiblity(bool visible)
        {
            lock (_LockingObject)
            {
                if (_Disposed)
                {
                    return;
                }
                // A call with the current value returns early, so the sprites are touched only on
                // a real change.
                if (visible == _Visible)
                {
                    return;
                }
                _Visible = visible;

                if (_Background != null)
                {
                    _Background.Visible = _Visible;
                }

                // _ScreenContents is set only by Init, so this stops the loop below from running
                // before the printers exist.
                if (_ScreenContents == null)
                {
                    return;
                }
                for (var i = _ConsoleText.Length - 1; i >= 0; i--)
                {
                    _ConsoleText[i].Visible = _Visible;
                }
            }
        }

        private static void AdjustRendering()
        {
            lock (_LockingObject)
            {
                if (_Disposed)
                {
                    return;
                }
                // The background covers the whole window at its screen position, in 30% grey at
                // 70% opacity.
                _Background.Width = GraphicsManager.GetWindow(_WindowID).GetWidth();
                _Background.Height = GraphicsManager.GetWindow(_WindowID).GetHeight();
                _Background.X = GraphicsManager.GetWindow(_WindowID).GetScreenBounds().X;
                _Background.Y = GraphicsManager.GetWindow(_WindowID).GetScreenBounds().Y;
                _Background.Colour = new Colour(0.3f, 0.3f, 0.3f, 0.7f);

                for (var i = 0; i < LINES; i++)
                {
                    _ConsoleText[i].Width = _Background.Width;
                    _ConsoleText[i].X = _Background.X;
                    // Rows stack downward from the window's top edge, 18 units apart: row 0 at Y,
                    // row 1 at Y+18, row 54 at Y+972.
                    _ConsoleText[i].Y = _Background.Y + i*18;
                }
            }
        }

        internal static void StaticDispose()
        {
            lock (_LockingObject)
            {
                // Unhooking first, under the same lock, stops Logger from calling into buffers
                // that are being torn down. The _Disposed flag then blocks AddLine, SetVisiblity
                // and layout until Init runs again.
                Logger.UnHookLogEvent(HandelLog);
                _Disposed = true;
                if (_ConsoleText != null)
                {
                    for (var i = 0; i < LINES; i++)
                    {
                        if (_ConsoleText[i] != null)
                        {
                            _ConsoleText[i].Dispose();
                            _ConsoleText[i] = null;
                        }

                        _ScreenContents[0] = null;
                    }
                }
                if (_Background != null)
                {
                    _Background.Dispose();
                    _Background = null;
                }
            }
        }
        #endregion
    }
}
