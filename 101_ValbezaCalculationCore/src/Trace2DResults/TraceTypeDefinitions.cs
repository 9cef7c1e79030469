/*
 * Holds, per TraceType, the allowed number of result columns in a table built once in the static
 * constructor, plus the default trace types. The result-column getters look the type up and return
 * -1 after a failed assertion when it is missing, while the range-column getters need no table:
 * the minimum is 1 for every type and the maximum is 1 except for Waterfall.
 */
using System.Collections.Generic;

namespace Valbeza.Calculation.Core.Trace2DResults
{
    /// <summary>
    /// So the TraceType definition would be in one place, not spread across Xmcd, TraceResultInfo, XmcdToPlotConverter,
    /// and TracePlotDataConverter.
    /// </summary>
    public static class TraceTypeDefinitions
    {
        /// <summary>
        /// Waterfall, the default for several columns, is also the only type whose range columns
        /// are unbounded.
        /// </summary>
        public const TraceType AutoTypeForMultipleColumns = TraceType.Waterfall;
        public const TraceType AutoTypeForSingleColumn = TraceType.Lines;
        public const TraceType ReadAsRowsType = TraceType.Boxes;

        /// <summary>
        /// Start feeds GetMinResultColumns and End feeds GetMaxResultColumns; int.MaxValue stands
        /// for no upper bound. For example Errors maps to 2 and 2, Boxes to 5 and int.MaxValue.
        /// </summary>
        static readonly Dictionary<TraceType, TraceTypeRange> _traceColumnsRanges;

        static TraceTypeDefinitions()
        {
            //Since the dictionary doesn't change after initialization, no lock is needed.
            _traceColumnsRanges = new 
                Dictionary<TraceType, TraceTypeRange>();
            _traceColumnsRanges.Add(TraceType.Bars, new TraceTypeRange {Start = 1, End = 1});
            _traceColumnsRanges.Add(TraceType.Boxes, new TraceTypeRange {Start = 5, End = int.MaxValue});
            _traceColumnsRanges.Add(TraceType.Columns, new TraceTypeRange {Start = 1, End = 1});
            _traceColumnsRanges.Add(TraceType.Effects, new TraceTypeRange {Start = 2, End = 2});
            _traceColumnsRanges.Add(TraceType.Errors, new TraceTypeRange {Start = 2, End = 2});
            _traceColumnsRanges.Add(TraceType.Lines, new TraceTypeRange {Start = 1, End = 1});
            _traceColumnsRanges.Add(TraceType.Stems, new TraceTypeRange {Start = 1, End = 1});
            _traceColumnsRanges.Add(TraceType.Waterfall, new TraceTypeRange {Start = 1, End = int.MaxValue});
        }

        public static int GetMinResultColumns(TraceType type)
        {
            var result = -1;
            if (_traceColumnsRanges.ContainsKey(type))
            {
                result = _traceColumnsRanges[type].Start;
            }
            else
            {
                DebugTools.FailAssertion();
            }

            return result;
        }

        public static int GetMaxResultColumns(TraceType type)
        {
            var result = -1;
            if (_traceColumnsRanges.ContainsKey(type))
            {
                result = _traceColumnsRanges[type].End;
            }
            else
            {
                DebugTools.FailAssertion();
            }

            return result;
        }

        public static int GetMinRangeColumns(TraceType type)
        {
            return 1;
        }

        public static int GetMaxRangeColumns(TraceType type)
        {
            return type == TraceType.Waterfall ? int.MaxValue : 1;
        }
    }

    /// <summary>
    /// Only a pair of ints; nothing here keeps Start at or below End.
    /// </summary>
    public struct TraceTypeRange
    {
        public int Start { get; set; }
        public int End { get; set; }
    }
}
