/*
 * Measures how busy the process is between calls: GetProcessCpuUsage divides the processor time
 * used since the last call by the wall-clock time since then, then restarts the clock. For
 * example, 50 ms of processor time over 100 ms gives 0.5, and with several cores the result can
 * exceed 1.
 */
using System.Diagnostics;

namespace Kraken.Core.Sys
{
    public static class Core
    {
        private static readonly Stopwatch _Stopwatch = Stopwatch.StartNew();

        private static double _LastProcessMs;

        internal static void Dispose() {}

        internal static void EngineInitialise() {}

        internal static void EngineDeInitialise() {}

        internal static double GetProcessCpuUsage()
        {
            double newProcessMs = Process.GetCurrentProcess().TotalProcessorTime.TotalMilliseconds;
            // On the first call the baseline is zero, so all processor time used so far is set
            // against the time since this class was first touched.
            double processCpuUsage = (newProcessMs - _LastProcessMs) / _Stopwatch.Elapsed.TotalMilliseconds;
            _LastProcessMs = newProcessMs;
            _Stopwatch.Restart();
            return processCpuUsage;
        }
    }
}
