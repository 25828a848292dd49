using Kraken.Core.Audio;
using Kraken.Core.Assets;
using Kraken.Core.Graphics;
using Kraken.Core.ErrorManagement;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Input;
using Kraken.Core.GameLogic;
using Kraken.Core.Sys;

using System;
using System.IO;
using System.Text;
using System.Diagnostics;
using System.Collections.Generic;

namespace Kraken.Core.Debugging
{
    /// <summary>
    /// Outputs Debug information to the screen
    /// </summary>
    public static class SystemMonitor
    {
        /// <summary>
        /// Number of slots in the update histogram; one slot covers 1000 / 60 ≈ 16.7 ms of
        /// accumulated update time.
        /// </summary>
        private const int FRAMES_TO_LOG = 60;


        #region Static Toggles

        public static bool AudioDebugEnabled = false;
        public static bool SystemTextEnabled = false;

        #endregion



        /// <summary>
        /// Indexed by screen ID, so screen IDs must be 0 to 19; the same bound is checked in
        /// GetLastFrameTime and looped over in StaticDispose.
        /// </summary>
        private static readonly Stopwatch[] _RenderTimers = new Stopwatch[20];
        private static readonly double[] _ScreenFrameTimeMs = new double[20];
        private static readonly double[] _ScreenAverageFrameTimeMs = new double[20];
        private static readonly object _LockingObject = new object();
        private static readonly char[] _FrameHistory = new char[FRAMES_TO_LOG];
        


        /// <summary>
        /// Each entry is (screen, sprites, quads); entries are only ever added, so the list grows
        /// for as long as RegisterRenderData is called.
        /// </summary>
        private static readonly List<Tuple<int, int, int>> _RenderData = new List<Tuple<int, int, int>>();

        /// <summary>
        /// A single start value is shared by all screens, so PreRender and PostRender for one
        /// screen must not interleave with another screen's pair.
        /// </summary>
        private static long _RenderFrameStart;

        private static Stopwatch _UpdateFrameTimer;
        private static double _UpdateFrameTimeMs;
        private static double _UpdateAverageFrameTimeMs;

        private static int _GameObjectCount;
        private static Stopwatch _InitStopwatch;
        private static Stopwatch _LoadContentStopWatch;
       
        private static double _FrameStep;
        private static readonly StringBuilder _OutputString = new StringBuilder();

        private static TextPrinter _TextOutput;
        private static TextPrinter _AudioOutput;
        private static DebugMenu _DebugMenu;
        private static DebugMenu _AudioMenu;
        private static DateTime _StartTime;
        private static int _LastFrameLogUpdate;
        private static long _UpdateFrameLastTicks;
        private static float _MaxTextureMemoryAllocated;
        private static float _MaxRamAllocated;
        private static double _AverageCpuUsage;

        /// <summary>
        /// Just used for timing up to and including when we launch the render loop.
        /// Make sure to stop!
        /// </summary>
        public static void PreInit()
        {
            // Every timing entry point returns early when GameCore.Debug is off, so none of the
            // stopwatches or debug printers exist in that mode.
            if (!GameCore.Debug)
                return;
            _StartTime = DateTime.Now;
            for (int i = 0; i < FRAMES_TO_LOG; i++)
            {
                // Every history slot starts at '0' because the overlay adds each slot's character
                // minus '0' to count updates.
                _FrameHistory[i] = '0';
            }

            _InitStopwatch = Stopwatch.StartNew();          
        }

        /// <summary>
        /// Straight after the initialisation portion (not full init though)
        /// </summary>
        public static void PostInit()
        {
            if (!GameCore.Debug)
                return;
            // Throws if PreInit returned early or was never called, since the stopwatch is only
            // created there.
            _InitStopwatch.Stop();
            Logger.LogDebug("Init Completed in " + _InitStopwatch.ElapsedMilliseconds + " ms");
        }

        /// <summary>
        /// Gets called before the load content call
        /// </summary>
        public static void PreLoadContent()
        {
            if (!GameCore.Debug)
                return;
            _LoadContentStopWatch = Stopwatch.StartNew();
        }

        /// <summary>
        /// Straight after loading content
        /// </summary>
        public static void PostLoadContent()
        {
            if (!GameCore.Debug)
                return;
            _LoadContentStopWatch.Stop();
            Logger.LogDebug("LoadContent Completed in " + _LoadContentStopWatch.ElapsedMilliseconds + " ms");

            // The printers and menus are created here, so UpdateDebugOutput and StaticDispose
            // depend on PostLoadContent having run first.
            _TextOutput = new TextPrinter(Int16.MaxValue, TextureManager.GetDebugFontAddress(), null)
            {
                Offset = new OpenTK.Vector2(0, 15),
                HorizontalSpacing = -2.0f,
                Visible = false
            };

            _AudioOutput = new TextPrinter(Int16.MaxValue, TextureManager.GetDebugFontAddress(), null)
            {
                Offset = new OpenTK.Vector2(0, 15),
                HorizontalSpacing = -2.0f,
                Visible = false
            };

            // The menu takes a Z one lower than its printer.
            _DebugMenu = new DebugMenu(_TextOutput.Z - 1, 0, "Debug Output");
            _DebugMenu.AddTextPrinter(_TextOutput);

            _AudioMenu = new DebugMenu(_AudioOutput.Z - 1, 0, "Audio Output");
            _AudioMenu.AddTextPrinter(_AudioOutput);
        }

        /// <summary>
        /// Called before rendering a screen
        /// </summary>
        /// <param name="screenID">the screenID we are rendering</param>
        public static void PreRender(int screenID)
        {
            if (!GameCore.Debug)
                return;
            lock (_LockingObject)
            {
                // PostRender clears this slot every time, so a new stopwatch is started on each
                // PreRender and the start value read below is normally 0.
                if (_RenderTimers[screenID] == null)
                {
                    _RenderTimers[screenID] = Stopwatch.StartNew();
                }
                _RenderFrameStart = _RenderTimers[screenID].ElapsedMilliseconds;
            }
        }

        /// <summary>
        /// After rendering a screen
        /// </summary>
        /// <param name="screenID">the screenID we rendered</param>
        public static void PostRender(int screenID)
        {
            if (!GameCore.Debug)
                return;
            lock (_LockingObject)
            {
                // The stored value is in milliseconds; a 20 ms render gives 20.
                _ScreenFrameTimeMs[screenID] = _RenderTimers[screenID].ElapsedMilliseconds - _RenderFrameStart;
                // Exponential moving average weighted 80/20; one 10-unit sample moves an average
                // of 0 to 2.
                _ScreenAverageFrameTimeMs[screenID] = _ScreenAverageFrameTimeMs[screenID] * .8f + _ScreenFrameTimeMs[screenID] * .2f;

                // Clearing the timer makes the next PreRender start a fresh stopwatch, and
                // PostRender without a prior PreRender throws on the null timer.
                _RenderTimers[screenID] = null;
            }
        }

        public static void PreUpdate()
        {
            if (!GameCore.Debug)
                return;
            lock (_LockingObject)
            {
                // The stopwatch runs for the whole session; the time between updates is the tick
                // difference from the previous PreUpdate.
                if (_UpdateFrameTimer == null)
                {
                    _UpdateFrameTimer = Stopwatch.StartNew();
                }

                var elapsedTicks = _UpdateFrameTimer.ElapsedTicks;
                // Ticks are turned into milliseconds through Stopwatch.Frequency; with 10,000,000
                // ticks per second, 166,667 ticks gives about 16.7 ms.
                _UpdateFrameTimeMs = (elapsedTicks - _UpdateFrameLastTicks) / (double)Stopwatch.Frequency * 1000.0;

                // The overlay is redrawn with the new interval before the last tick value and the
                // average are moved forward.
                UpdateDebugOutput(_UpdateFrameTimeMs);

                _UpdateFrameLastTicks = elapsedTicks;
                // Slower average than render timing: 95/5 weighting, so a single spike moves the
                // average by only 5% of its size.
                _UpdateAverageFrameTimeMs = _UpdateAverageFrameTimeMs * .95f + _UpdateFrameTimeMs * 0.05f;
            }
        }

        /// <summary>
        /// Called at the end of an update
        /// </summary>
        public static void PostUpdate()
        {
            // Unlike the other entry points, this is not gated by GameCore.Debug, so releasing F10
            // writes the CSV in any build, overwriting the file in the working directory.
            if (Keyboard.IsKeyReleased(Keyboard.Key.F10))
            {
                using (StreamWriter file = File.CreateText("AllocationWatcher.csv"))
                {
                    file.Write(AllocationWatcher.ReadOut());
                }
            }
        }

        /// <summary>
        /// Sets the number of game objects currently active
        /// </summary>
        /// <param name="count">the number of active game objects</param>
        public static void UpdateGameObjectCount(int count)
        {
            if (!GameCore.Debug)
                return;
            _GameObjectCount = count;
        }

        /// <summary>
        /// Gets the time the last frame took to render on a screen
        /// </summary>
        /// <param name="screen">the screen to check</param>
        public static double GetLastFrameTime(int screen)
        {
            if (!GameCore.Debug)
                return 0.0;
            lock (_LockingObject)
            {
                // The range check is inside the Debug gate, so screen is not checked when
                // debugging is off.
                if (screen < 0 || screen >= 20)
                    throw new ArgumentOutOfRangeException("screen");
                return _ScreenFrameTimeMs[screen];
            }
        }

        /// <summary>
        /// Gets the time the last update took
        /// </summary>
        public static double GetLastUpdateTime()
        {
            if (!GameCore.Debug)
                return 0.0;
            lock (_LockingObject)
            {
                return _UpdateFrameTimeMs;
            }
        }

        /// <summary>
        /// Updates the Render stats for level debugging, please use this with great care as it will slow the system down
        /// </summary>
        /// <param name="screen">the screen we are rendering to</param>
        /// <param name="sprites">Number of sprites</param>
        /// <param name="quads">Number of quads</param>
        public static void RegisterRenderData(int screen, int sprites, int quads)
        {
            if (!GameCore.Debug)
                return;
            // Guarded by the list's own lock, not _LockingObject, so registering render data never
            // waits on timing updates.
            lock (_RenderData)
            {
                _RenderData.Add(new Tuple<int, int, int>(screen, sprites, quads));
            }
        }

        /// <summary>
        /// Will dump all the render data to a file (sprite rendering only).
        /// PLease ensure that you call Update!
        /// </summary>
        /// <param name="fileName">the filename you wish to dump the data into</param>
        public static void DumpRenderData(string fileName)
        {
            if (!GameCore.Debug)
                return;
            lock (_RenderData)
            {
                // File.CreateText overwrites an existing file, and the data is not cleared after
                // writing, so each dump holds everything registered so far.
                using (StreamWriter file = File.CreateText(fileName))
                {
                    foreach (Tuple<int, int, int> d in _RenderData)
                    {
                        file.WriteLine("{0},{1},{2}", d.Item1, d.Item2, d.Item3);
                    }
                }
            }
        }

        /// <summary>
        /// Updates the main system that prints system debug information
        /// </summary>
        private static void UpdateDebugOutput(double updateMs)
        {
            // Set the visability
            _DebugMenu.Visible = SystemTextEnabled;
            // Visibility is set before the Debug check below, so the audio panel can still update
            // when Debug is off.
            _AudioMenu.Visible = AudioDebugEnabled;

            // Audio Debugging
            if (AudioDebugEnabled)
            {
                // Needs PostLoadContent to have created _AudioOutput; before that this throws.
                _AudioOutput.Text = AudioManager.GetDebugData();
                _AudioMenu.SetWidth(_AudioOutput.Width);
                _AudioMenu.SetHeight(_AudioOutput.Height);
            }

            // Don't bother running the Debug menu if we don't need it
            if (!GameCore.Debug)
                return;

            // Don't run the render if it's not on screen we are wasting power
            if (!_DebugMenu.Visible)
                return;

            // _FrameStep wraps every 1000 ms, so its position picks the history slot; 500 ms maps
            // to slot 30.
            _FrameStep += updateMs;
            _FrameStep %= 1000.0;

            int frameToSet = (int)((_FrameStep / 1000.0) * FRAMES_TO_LOG);

            for (int i = 0; i < FRAMES_TO_LOG; i++)
            {
                if (frameToSet != i)
                    continue;

                // Slots skipped since the last update are reset to '0', wrapping past 59 to 0, so
                // slots left over from the previous second do not count.
                while (_LastFrameLogUpdate != frameToSet)
                {
                    _LastFrameLogUpdate = (_LastFrameLogUpdate + 1) % FRAMES_TO_LOG;
                    _FrameHistory[_LastFrameLogUpdate] = '0';
                }

                // Each slot saturates at '9', so a slot never counts more than 9 updates.
                if (_FrameHistory[i] < '9')
                    _FrameHistory[i]++;
            }

            _LastFrameLogUpdate = frameToSet;
            _OutputString.Clear();

            int updates = 0;
            _OutputString.Append("updates:" + Environment.NewLine);
            for (int i = 0; i < FRAMES_TO_LOG; i++)
            {
                // The current slot is shown as '.' and left out of the count, so UPS sums only the
                // other 59 slots.
                if (i == _LastFrameLogUpdate)
                {
                    _OutputString.Append("."); //Insert a blank character so we know where our counter is
                }
                else
                {
                    _OutputString.Append((char)_FrameHistory[i]);
                    updates += _FrameHistory[i] - '0';
                }
            }
            _OutputString.Append("UPS: " + updates + Environment.NewLine);
            _OutputString.Append("Renders:" + Environment.NewLine);

            foreach (WindowInstance w in GraphicsManager.GetWindows())
            {
                // Shown window IDs are 1-based.
                _OutputString.AppendFormat("----{0} FPS:{1}\n", w.GetID() + 1, w.GetLast60Frames());
            }

            #region memory
            long ram = (GC.GetTotalMemory(false));

            // Both values are divided by 1048576 to give MB, rounded to 2 decimals; 3,145,728
            // bytes shows as 3.00.
            float texturemem = (float)Math.Round(RenderEngine.GetAssignedTextureMemory() / 1048576.0f, 2);
            float rammem = (float)Math.Round(ram / 1048576.0f, 2);

            _MaxTextureMemoryAllocated = Math.Max(_MaxTextureMemoryAllocated, texturemem);
            _MaxRamAllocated = Math.Max(_MaxRamAllocated, rammem);
            #endregion

            #region cpu
            // Smoothed with 98/2 weighting, so the shown CPU figure moves slowly toward the
            // current value.
            _AverageCpuUsage = _AverageCpuUsage * .98f + Sys.Core.GetProcessCpuUsage() * 0.02f;
            _OutputString.AppendLine("-");
            #endregion

            _OutputString.AppendFormat("Uptime: {0:hh\\:mm\\:ss\\.ff}\n", DateTime.Now.Subtract(_StartTime));
            _OutputString.AppendFormat("Active Game Objects : {0} \n", _GameObjectCount);
            _OutputString.AppendFormat("Active Objects : {0} \n", AllocationWatcher.Count());
            _OutputString.AppendFormat("Loaded Textures : {0} from {1} raws \n", TextureManager.GetCurrentTextureCount(), TextureManager.GetCurrentRawFileCount());
            _OutputString.AppendFormat("Texture Memory:{0:000.00}MB Max:{1:000.00}MB\n", texturemem, _MaxTextureMemoryAllocated);
            _OutputString.AppendFormat("Ram Usage: {0:000.00}MB ({1:000000000}) Max:{2:000.00}MB \n", rammem, ram, _MaxRamAllocated);
            _OutputString.AppendFormat("Process Core Usage {0:000.00} \n", _AverageCpuUsage * 100);
            _OutputString.AppendFormat("Engine Speed Multiplier {0}% \n", Math.Round(GameCore.GetInstance().EngineSpeedMultiplier, 3) * 100);

            _TextOutput.Text = _OutputString.ToString();
            _DebugMenu.SetWidth(_TextOutput.Width);
            // Height includes the printer's YOffset so the menu frame covers the text.
            _DebugMenu.SetHeight(_TextOutput.Height + _TextOutput.YOffset);

        }

        /// <summary>
        /// Disposes of all the Static Members of the system monitor
        /// </summary>
        internal static void StaticDispose()
        {
            // Throws if PostLoadContent never ran, because both menus would be null.
            _DebugMenu.Dispose();
            _AudioMenu.Dispose();

            _DebugMenu = null;
            _AudioMenu = null;

            _TextOutput = null;
            _AudioOutput = null;

            for (int i = 0; i < 20; i++)
            {
                if (_RenderTimers[i] != null)
                {
                    _RenderTimers[i].Stop();
                    _RenderTimers[i].Reset();
                    _RenderTimers[i] = null;
                }
                _ScreenFrameTimeMs[i] = 0.0;
                _ScreenAverageFrameTimeMs[i] = 0.0;
            }

            _UpdateFrameTimer?.Stop();
            _UpdateFrameTimer?.Reset();
            _UpdateFrameTimer = null;

            _InitStopwatch?.Stop();
            _InitStopwatch?.Reset();
            _InitStopwatch = null;

            _LoadContentStopWatch?.Stop();
            _LoadContentStopWatch?.Reset();
            _LoadContentStopWatch = null;

            _OutputString?.Clear();
        }
    }
}
