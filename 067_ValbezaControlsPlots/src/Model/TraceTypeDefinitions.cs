using System.Collections.Generic;
using Valbeza.Controls.Plots.Presenter;

namespace Valbeza.Controls.Plots.Model
{
	/// <summary>
	/// Determines how many result vectors are required for each trace type.
	/// </summary>
	internal static class TraceTypeDefinitions
	{
		/// <summary>
		/// Start and End are inclusive bounds on the number of result vectors, and int.MaxValue
		/// means no upper limit.
		/// </summary>
		private static readonly Dictionary<TraceType, Range> _traceColumnsRanges;

		static TraceTypeDefinitions()
		{
			// Assuming that result is a matrix which contains 2-5 rows. Types of rows are ignored.
			// One may want to add checking not only number of rows, but also some value type requirements (i.e. all vectors have to be
			// integers, or the third one must be a string. Currently there is no easy way to check whether result
			// is in the expected form - hence one may end up with messages tht give not much help.
			_traceColumnsRanges = new Dictionary<TraceType, Range>();

			// Each trace type must be listed here, or the getters below assert and return -1.
			_traceColumnsRanges.Add(TraceType.Bars,  new Range { Start = 1, End = 1});
			_traceColumnsRanges.Add(TraceType.Boxes, new Range { Start = 5, End = int.MaxValue});
			_traceColumnsRanges.Add(TraceType.Columns, new Range { Start = 1, End = 1});
			_traceColumnsRanges.Add(TraceType.Effects, new Range { Start = 2, End = 2});
			_traceColumnsRanges.Add(TraceType.Errors, new Range { Start = 2, End = 2});
			_traceColumnsRanges.Add(TraceType.Lines, new Range { Start = 1, End = 1});
			_traceColumnsRanges.Add(TraceType.Stems, new Range { Start = 1, End = 1});
			_traceColumnsRanges.Add(TraceType.Waterfall, new Range {Start = 1, End = int.MaxValue});
		}

		public static int GetMinResultColumns(TraceType type)
		{
			// -1 is returned for a type missing from the table.
			var ret = -1;
			if (_traceColumnsRanges.ContainsKey(type))
			{
				ret = _traceColumnsRanges[type].Start;
			}
			else
			{
				DebugTools.FailAssertion();
			}
			return ret;
		}

		public static int GetMaxResultColumns(TraceType type)
		{
			var ret = -1;
			if (_traceColumnsRanges.ContainsKey(type))
			{
				ret = _traceColumnsRanges[type].End;
			}
			else
			{
				DebugTools.FailAssertion();
			}
			return ret;
		}

		public static int GetMinRangeColumns(TraceType type)
		{
			return 1;
		}

		/// <summary>
		/// Only Waterfall accepts more than one range vector.
		/// </summary>
		public static int GetMaxRangeColumns(TraceType type)
		{
			return type == TraceType.Waterfall ? int.MaxValue : 1;
		}


	}

	/// <summary>
	/// Both Start and End are inclusive.
	/// </summary>
	internal struct Range
	{
		internal int Start { get; set; }
		internal int End { get; set; }
	}
}
