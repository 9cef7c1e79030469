/*
 * Works on the timer that GetTimer returns by reading and writing its fields at fixed byte
 * offsets.
 */
using System.Collections;

namespace Engine
{
	public partial class Timing
	{
		public static unsafe void Stop()
		{
			NativeMethods.StopTimer(GetTimer());
		}

		public static unsafe void Reset()
		{
			// Zeroes the doubles at offsets 8, 16 and 24 and the int at 0, then clears the list at
			// 40. The double at 32 is left unchanged.
			TimeIt.PerformanceTimer* timer = GetTimer();
			*(double*)((byte*)timer + 24) = 0.0;
			*(double*)((byte*)timer + 8) = 0.0;
			*(double*)((byte*)timer + 16) = 0.0;
			*(int*)timer = 0;
			NativeMethods.ClearSamples((std.SampleList*)((byte*)timer + 40));
		}

		public static unsafe double GetElapsed()
		{
			TimeIt.PerformanceTimer* timer = GetTimer();
			// Returns the double at offset 24 times 1000, divided by the double at 32; values of
			// 2.5 and 1000.0 give 2.5.
			return (*(double*)((byte*)timer + 24) * 1000.0) / *(double*)((byte*)timer + 32);
		}
	}

	public class Timing2
	{
		private static Hashtable m_table = new Hashtable();
	}
}
