/*
 * Times intervals with the Windows performance counter. Start records a tick count, and
 * ElapsedSeconds divides the ticks counted since then by the counter's frequency.
 */
using System.Runtime.InteropServices;

namespace IxdaVan
{
  internal struct HighResolutionTimer
  {
    /// <summary>
    /// Holds zero until Start runs, so an unstarted timer measures from counter zero; as a struct,
    /// each copy keeps its own start.
    /// </summary>
    private long _startCount;

    [DllImport("kernel32.dll", EntryPoint = "QueryPerformanceCounter")]
    private static extern bool QueryPerformanceCounter(ref long count);

    [DllImport("kernel32.dll", EntryPoint = "QueryPerformanceFrequency")]
    private static extern bool QueryPerformanceFrequency(ref long frequency);

    internal void Start()
    {
      this._startCount = 0L;
      HighResolutionTimer.QueryPerformanceCounter(ref this._startCount);
    }

    internal float ElapsedSeconds()
    {
      long frequency = 0;
      long counter = 0L;
      HighResolutionTimer.QueryPerformanceCounter(ref counter);
      frequency = 0L;
      HighResolutionTimer.QueryPerformanceFrequency(ref frequency);
      // For example, 5,000,000 ticks since Start at a frequency of 10,000,000 gives 0.5 seconds.
      return (float) (counter - this._startCount) / (float) frequency;
    }
  }
}
