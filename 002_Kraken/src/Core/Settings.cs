namespace Kraken.Core
{
    /// <summary>
    /// A static class for the Settings of the core In the Kraken, this will allow control of test modes and logging output and control of gui elements.
    /// </summary>
    public static class Settings
    {
        /// <summary>
        /// Class for the settings and flags of the debug logger
        /// </summary>
        public static class ErrorManagement
        {
            /// <summary>
            /// Flag to say whter notices are logged or not.
            /// </summary>
            public static bool LogNotice;
            /// <summary>
            /// Flag to say whether debug messages Are logged or not.
            /// </summary>
            public static bool LogDebug;
        }
        /// <summary>
        /// A Collection of flags, constants and settings for how the Engine deals with graphics.
        /// </summary>
        public static class Graphics
        {
            /// <summary>
            /// Outputs debug data to the Android debug, this is usually trace messages.
            /// </summary>
            public const bool DEBUG_LOG_VERBOSE = false;
            /// <summary>
            /// Dunps Vertex Buffer data for checking
            /// </summary>
            public const bool DEBUG_TESTVBODATA = false;
			/// <summary>
			/// This is the default setting for the opengl rendering at 60 fps.
			/// </summary>
			public const float INITIAL_TARGET_RENDER_MS = 1000f/60f;
            /// <summary>
            /// an upper limit on the number of screens ina single game, to limit confusion with logging the texture pool
            /// </summary>
            public const int MAX_SCREENS = 20;

            /// <summary>
            /// To stop Texture Pool Exhaustion, this is the most quads that can be drawn per pass.
            /// </summary>
            public const int MAXIMUM_QUADS_PER_DRAW_PASS = 15000;
            /// <summary>
            /// Turns a character into a glyph asset name. Upper case letters get a "u" in front, so
            /// 'A' gives "uA" and does not clash with 'a'. Accented vowels keep their own
            /// character. Any character that is not listed gives an empty string.
            /// </summary>
            public static string TextPrinterCharToString(char c)
            {
                if (c >= 'a' && c <= 'z')
                {
                    return c.ToString();
                }
                else if (c >= 'A' && c <= 'Z')
                {
                    return "u" + c;
                }
                else if (c >= '0' && c <= '9')
                {
                    return c.ToString();
                }
                string s;
                //if cant return from name, return the symbols name.
                switch (c)
                {
                    case '£':
                        s = "pound";
                        break;
                    case '.':
                        s = "dot";
                        break;
                    case ',':
                        s = "comma";
                        break;
                    case ' ':
                        s = "space";
                        break;
                    case '-':
                        s = "dash";
                        break;
                    case '_':
                        s = "underscore";
                        break;
                    case '%':
                        s = "percent";
                        break;
                    case ':':
                        s = "colon";
                        break;
                    case '!':
                        s = "exclamation";
                        break;
                    case '?':
                        s = "question";
                        break;
                    case '(':
                        s = "bracketleft";
                        break;
                    case ')':
                        s = "bracketright";
                        break;
                    case '[':
                        s = "sbracketleft";
                        break;
                    case ']':
                        s = "sbracketright";
                        break;
                    case '#':
                        s = "hash";
                        break;
                    case '€':
                        s = "euro";
                        break;
                    case '$':
                        s = "dollar";
                        break;
                    case '+':
                        s = "plus";
                        break;
                    case '=':
                        s = "equals";
                        break;
                    case '/':
                        s = "forwardslash";
                        break;
                    case '©':
                        s = "copyright";
                        break;
                    case '@':
                        s = "at";
                        break;
                    case ';':
                        s = "semicolon";
                        break;
                    case '\'':
                        s = "apostrophe";
                        break;
                    case '"':
                        s = "quote";
                        break;
                    case 'á':
                        s = "á";
                        break;
                    case 'é':
                        s = "é";
                        break;
                    case 'í':
                        s = "í";
                        break;
                    case 'ó':
                        s = "ó";
                        break;
                    case 'ú':
                        s = "ú";
                        break;
                    case '&':
                        s = "amp";
                        break;
                    default:
                        s = "";
                        break;
                }
                return s;
            }

        }

        public static class Pal
        {
            public static bool DebugLogVerbose;
        }
        /// <summary>
        /// A Collection of flags for the core, things to control the output of debug settings in the game logic.
        /// </summary>
        public static class GameLogic
        {
            /// <summary>
            /// A collection of flags and settings for the game states dealing with how they listen for events, transitional tweening etc.
            /// </summary>
            public static class GameStates
            {
                /// <summary>
                /// Pushes debug info to the debug log with 'verbose' settings.
                /// </summary>
                public static bool DebugLogVerbose;
            }

            /// <summary>
            /// A Collection of flags and settings for the events service for managing and debugging the events system.
            /// </summary>
            public static class EventsService
            {
                /// <summary>
                /// Pushes debug info to the debug log with 'verbose' settings.
                /// </summary>
                public static bool DebugLogVerbose;
            }
        }

        /// <summary>
        /// Audio controlling flags
        /// </summary>
        public static class Audio
        {
            /// <summary>
            /// Pushes debug info to the debug log with 'verbose' settings.
            /// </summary>
            public static bool DebugLogVerbose;
        }

        /// <summary>
        /// Asset loader controlling flags
        /// </summary>
        public static class Assets
        {
            /// <summary>
            /// controls verbosity of the assets loader output
            /// </summary>
            public const bool DEBUG_LOG_VERBOSE = false;
            /// <summary>
            /// The File extention (currently) of the spritesheets, these have a versbose expected xml definition which needs to be outlined in later documentation. this file is used for all "UI" sprite sheets mainly in the NonDynamicLayout (Atlasgenerator, not runtime)
            /// </summary>
            public const string PACK_DEFINITION_EXTENTION = ".PackDat";
            /// <summary>
            /// this is all a image files should be to be attached to the graphics SpriteSheet.
            /// </summary>
            public const string GRAPHICS_PRIMARY_EXTENSION = ".png";
            /// <summary>
            /// the folder where all the content should be stored
            /// </summary>
            public const string CONTENT_FOLDER_NAME = "Content";
        }

        /// <summary>
        /// A Collection of flags and constants for the core of the engine.
        /// </summary>
        public static class GameCore
        {
            /// <summary>
            /// Name of the main thread. This is hard coded because it will not use sub thread names as it has to run on the 'main' loop of opengl.
            /// </summary>
            public const string MAIN_THREAD_NAME = "MainThread";
            /// <summary>
            /// The name of the logfile that gets appended to.
            /// </summary>
            public const string LOG_FILE_NAME = "Log";
            /// <summary>
            /// This controls if the name of the currently operating code is attached to the log message in the 'debug logger'
            /// </summary>
            public const bool DEFAULT_LOGGER_THREAD_DETAILS_ENABLED = false;

            /// <summary>
            /// Enables or disables warning messages from the coroutine service if gameobject update times exceed their bounds
            /// </summary>
            public const bool DEBUG_GO_UT_WATCH_ENABLED = true;
            /// <summary>
            /// the length of time anyone gameobject should be in the update loop. the code will 'shout' the name of the gameobject to say it has been paused, and which logstack it was called from. for debug.
            /// </summary>
            public const float DEBUG_GO_UT_WATCH_MS = 2f;
        }

        /// <summary>
        /// A Collection of flags and constants for the layout of the game for 'debug' purposes.
        /// </summary>
        public static class Layout
        {
            /// <summary>
            /// Base Z value for debug sprites drawn on containers.
            /// </summary>
            public const int Z_OF_CONTAINER_DEBUG_SPRITES_BASE = 6000;
            /// <summary>
            /// Random variance and alpha used for debug layout colours.
            /// </summary>
            public const float DEBUG_COLOUR_VARIANCE = 0.6f;
            public const float DEBUG_COLOUR_ALPHA = 0.4f;
        }
    }
}
