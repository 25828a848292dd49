/*
 * Routes log messages from any thread to subscribers, a timestamped log file and the desktop
 * console. Log first passes each message to the hooked handlers, then drops filtered DEBUG and
 * NOTICE entries and queues the rest. A background thread started by Init drains the queue,
 * formats each entry, writes it out and sends errors to analytics. Deinit clears the running flag
 * and the hooks; the thread then empties the queue, closes the file and exits.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Text;
using System.Threading;
using Kraken.Core.GameLogic;
using Kraken.Core.Platform.Analytics;
using Kraken.Core.Sys;

namespace Kraken.Core.ErrorManagement
{
    public static class Logger
    {
        public enum LogType
        {
            CRITICAL = 0,
            ERROR = 1,
            WARNING = 2,
            NOTICE = 3,
            DEBUG = 4
        }

        public delegate void LogEvent(LogType type, string message);

        #region Private

        /// <summary>
        /// Indexed by the LogType value, so CRITICAL (0) prints as C and DEBUG (4) as D.
        /// </summary>
        private static readonly string[] _LogTypeShortStrings = new string[]
        {
            "C",
            "E",
            "W",
            "N",
            "D",
            "v"
        };

        private static readonly object _LockingObject = new object();
        /// <summary>
        /// Hands messages from callers to the logging thread without taking the lock, so a caller
        /// never waits on file writes.
        /// </summary>
        private static readonly ConcurrentQueue<Tuple<LogType, string>> _PendingLogs = new ConcurrentQueue<Tuple<LogType, string>>();

        private static event LogEvent LogEventHook;

        #endregion

        #region Static

        public static void HookLogEvent(LogEvent delegateFunction)
        {
            lock (_LockingObject)
            {
                LogEventHook += delegateFunction;
            }
        }

        public static void UnHookLogEvent(LogEvent delegateFunction)
        {
            lock (_LockingObject)
            {
                LogEventHook -= delegateFunction;
            }
        }

        #endregion

        #region File Handeling

        private static StreamWriter _FileStream = null;
        /// <summary>
        /// When true, each formatted line also carries the writing thread's id and name.
        /// </summary>
        private static bool _LoggingThreadID = false;
        private static string _CurrentLogfileName = null;
        private static bool _LoggingThreadRunning = false;

        public static void Init(string fileName)
        {
            try
            {
                lock (_LockingObject)
                {
                    // The trimmed name followed by the start date and time and ".txt"; for
                    // example, " game " becomes "game_" plus the timestamp.
                    _CurrentLogfileName = (fileName.Trim()) + "_" +
                                          DateTime.Now.ToString("dd-MM-yyy HH-mm-ss") + ".txt";
                    // Only desktop and videobet modes write files. where.txt records the current
                    // log's name, and the log file flushes after every write. In other modes the
                    // thread still starts, but only errors leave the process, through analytics.
                    if (GameCore.CurrentGameMode == GameCore.GameMode.DESKTOP || GameCore.CurrentGameMode == GameCore.GameMode.VIDEOBET)
                    {
                        var logfilename = File.CreateText("where.txt");
                        logfilename.WriteLine(_CurrentLogfileName);
                        logfilename.Flush();
                        _FileStream = File.CreateText(_CurrentLogfileName);
                        _FileStream.AutoFlush = true;
                    }
                    _LoggingThreadRunning = true;
                    new Thread(LoggerThread).Start();
                }
            }
            catch (Exception e)
            {
                // Reports the failure on the console and waits for a key press instead of
                // rethrowing.
                Console.WriteLine("Logger has failed as a result of : " + e.Message);
                Io.ConsoleReadKey();
            }
        }

        public static string GetCurrentLogFileName()
        {
            return _CurrentLogfileName;
        }

        public static void SetThreadInfoLogging(bool state)
        {
            _LoggingThreadID = state;
        }

        public static void LogDebug(Exception e)
        {
            if (GameCore.Debug)
            {
                Log(LogType.DEBUG, e);
            }
        }

        public static void LogDebug(string text)
        {
            if (GameCore.Debug)
            {
                Log(LogType.DEBUG, text);
            }
        }

        public static void LogDebug(params string[] text)
        {
            if (GameCore.Debug)
            {
                Log(LogType.DEBUG, text);
            }
        }


        public static void Log(LogType logType, Exception e)
        {
            Log(logType, Describe.DescribeException(e));
        }

        public static void Log(string text)
        {
            Log(LogType.NOTICE, text);
        }

        public static void Log(LogType logType, string text)
        {
            // Handlers run on the caller's thread before queueing. They see every message,
            // including DEBUG and NOTICE ones that the checks below drop.
            if (LogEventHook != null)
            {
                LogEventHook(logType, text);
            }
            if (logType == LogType.DEBUG && !GameCore.Debug)
            {
                return;
            }

            if (logType == LogType.NOTICE && !Settings.ErrorManagement.LogNotice)
            {
                return;
            }

            _PendingLogs.Enqueue(new Tuple<LogType, string>(logType, text));
        }

        /// <summary>
        /// Builds one line from the level letter, optional thread info, timestamp and text, such as
        /// "E,&lt;time&gt;,Disk full", or "E,5,Main\t&lt;time&gt;,Disk full" with thread info on.
        /// It is called only from the logging thread.
        /// </summary>
        private static void InternalLog(LogType logType, string text)
        {
            var builder = new StringBuilder();
            builder.Clear();
            builder.Append(_LogTypeShortStrings[(int)logType]);
            builder.Append(",");
            if (_LoggingThreadID)
            {
                builder.AppendFormat("{0},{1}\t", Thread.CurrentThread.ManagedThreadId, Thread.CurrentThread.Name);
            }
            builder.Append(DateTime.Now.ToString("dd-MM-yyy HH-mm-ss.f"));
            builder.Append(",");
            builder.Append(text);
            if (logType == LogType.ERROR)
            {
                AnalyticsManager.LogError(text);
            }

            // The lock keeps these writes from overlapping with Init opening the stream or the
            // thread closing it.
            lock (_LockingObject)
            {
                if (_FileStream != null)
                {
                    _FileStream.WriteLine(builder.ToString());
                    _FileStream.Flush();
                }
                switch (GameCore.CurrentGameMode)
                {
                    case GameCore.GameMode.DESKTOP:
                        Console.WriteLine(builder.ToString());
                        break;
                }
            }
        }

        /// <summary>
        /// Joins the lines with line breaks into one message, so they are queued as a single entry
        /// and appear together. LogDebug with several strings arrives here.
        /// </summary>
        public static void Log(LogType logType, params string[] text)
        {
            lock (_LockingObject)
            {
                var builder = new StringBuilder();
                foreach (var line in text)
                {
                    builder.AppendLine(line);
                }
                Log(logType, builder.ToString());
            }
        }

        private static void LoggerThread()
        {
            try
            {
                // Keeps running after Deinit until the queue is empty, so messages logged before
                // shutdown are still written. The 2 ms sleep keeps the loop from spinning while
                // idle.
                while (_LoggingThreadRunning || _PendingLogs.Count > 0)
                {
                    while (_PendingLogs.Count != 0)
                    {
                        Tuple<LogType, string> log = null;
                        _PendingLogs.TryDequeue(out log);
                        if (log != null)
                        {
                            InternalLog(log.Item1, log.Item2);
                        }
                    }
                    Thread.Sleep(2);
                }
                lock (_LockingObject)
                {
                    if (_FileStream != null)
                    {
                        _FileStream.Flush();
                        _FileStream.Dispose();
                    }
                    _FileStream = null;
                    _CurrentLogfileName = null;
                }
            }
            catch (Exception lE)
            {
                // Any failure inside the thread ends logging and leaves the exception text in
                // LoggerError.txt.
                using (var errorFileStream = File.CreateText("LoggerError.txt"))
                {
                    errorFileStream.Write(lE);
                }
            }
        }


        #endregion

        public static void Deinit()
        {
            // Only signals the thread and returns at once, before the queue is drained and the
            // file closed.
            _LoggingThreadRunning = false;
            LogEventHook = null;
        }
    }
}
