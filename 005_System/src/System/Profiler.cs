using System.Collections.Concurrent;
using System.Diagnostics;

namespace System
{
    /// <summary>
    /// Named timing points: Begin(name) starts a clock; SetPoint(name, point, trace) keeps the milliseconds since
    /// then in Points[name][point] and, with trace, writes them to System.Diagnostics.Trace.
    /// Does nothing while EnableProfiler is false.
    /// </summary>
    public static class Profiler
    {
        static readonly ConcurrentDictionary<string, Stopwatch> clocks = new ConcurrentDictionary<string, Stopwatch>();

        public static bool EnableProfiler { get; set; }

        public static ConcurrentDictionary<string, ConcurrentDictionary<string, long>> Points { get; } = new ConcurrentDictionary<string, ConcurrentDictionary<string, long>>();

        public static void Begin(string name)
        {
            if (!EnableProfiler) return;
            clocks[name] = Stopwatch.StartNew();
        }

        public static void SetPoint(string name, string point, bool trace)
        {
            Stopwatch clock;
            if (!EnableProfiler || !clocks.TryGetValue(name, out clock)) return;
            var ms = clock.ElapsedMilliseconds;
            Points.GetOrAdd(name, x => new ConcurrentDictionary<string, long>())[point] = ms;
            if (trace) Trace.WriteLine("Profiler " + name + "." + point + ": " + ms + " ms");
        }
    }
}
