/*
 * Times intervals with the Windows high-resolution performance counter: Start records the current
 * count, and ElapsedSeconds divides the ticks since then by the counter frequency.
 */
using System.Runtime.InteropServices;

namespace AttributeTable
{
	internal struct PerformanceTimer
	{
		private long startCount;

		[DllImport("Kernel32.dll", EntryPoint = "QueryPerformanceCounter")]
		private static extern bool QueryPerformanceCounter(ref long count);

		[DllImport("Kernel32.dll", EntryPoint = "QueryPerformanceFrequency")]
		private static extern bool QueryPerformanceFrequency(ref long frequency);

		internal void Start()
		{
			startCount = 0L;
			QueryPerformanceCounter(ref startCount);
		}

		internal float ElapsedSeconds()
		{
			long currentCount = 0L;
			QueryPerformanceCounter(ref currentCount);
			long frequency = 0L;
			QueryPerformanceFrequency(ref frequency);
			// For example, 5,000,000 ticks at a frequency of 10,000,000 per second gives 0.5
			// seconds.
			return (float)(currentCount - startCount) / (float)frequency;
		}
	}
}
