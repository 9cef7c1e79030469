using System;
using System.Collections.Generic;

namespace Efi.CalculationAssistant
{
	/// <summary>
	/// Describes an subinterval of a start and end index
	/// </summary>
	public class Interval
	{
		/// <summary>
		/// The start index of this interval
		/// </summary>
		public int index_start{ get; private set; }

		/// <summary>
		/// The end index of this interval
		/// </summary>
		public int index_end { get; private set; }

		/// <summary>
		/// Creates a list of positions / intervals that disjointly and completely cover the given start index and number of elements
		/// </summary>
		/// <param name="startIndex">Start index of an interval</param>
		/// <param name="numberOfElements">Number of elements to cover</param>
		/// <param name="numberOfIntervals">Number of intervals</param>
		public static List<Interval> splitRange (int startIndex, int numberOfElements, int numberOfIntervals)
		{
			// Splits into nearly equal parts and gives the first r parts one extra element, e.g.
			// 10 elements in 3 intervals gives 0-3, 4-6, 7-9.
			if (numberOfIntervals <= 0)
				throw new ArgumentException ("Number of intervals must be greater than 0.");
			if (numberOfElements <= 0)
				throw new ArgumentException ("Number of elements must be greater than 0.");

			List<Interval> intervals = new List<Interval> ();
			int end = startIndex + numberOfElements - 1;

			int length = numberOfElements / numberOfIntervals;
			int r = numberOfElements % numberOfIntervals;

			int i_start = startIndex;
			for (int i = 0; i < numberOfIntervals; ++i)
			{
				int i_end = i_start + length - 1;

				if (r > 0)
				{
					// split the remainder evenly, if possible
					i_end++;
					r--;
				}

				//set i_end to end, if the division of length is uneven and therefore the upper index becomes too large
				if (i_end > end)
					i_end = end;

				//add the interval to the result list
				intervals.Add (new Interval { index_start = i_start, index_end = i_end });

				i_start = i_end + 1;

				// With more intervals than elements the loop stops early, so fewer intervals are
				// returned, e.g. 2 elements in 5 intervals gives 2.
				if (i_start > end)
					break;
			}

			return intervals;
		}

	}
}
