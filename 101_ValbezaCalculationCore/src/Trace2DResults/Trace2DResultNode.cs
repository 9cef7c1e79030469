/*
 * Holds one converted 2D trace: the range and result axis limits with their units, the vector data
 * and the plot type. All of these are set once by the constructor and are read-only from outside.
 * Accept passes the node itself to the visitor's Visit overload.
 */
namespace Valbeza.Calculation.Core.Trace2DResults
{
    /// <summary>
    /// Contains Trace2D data - points and axes. Is used to create 2D traces. Resolution in: PLT-2510.
    /// </summary>
    public class Trace2DResultNode : SimpleResultNode, ITrace2DResultNode
    {
        public Trace2DResultNode(ITraceAxisInfo rangeAxisInfo, ITraceAxisInfo resultAxisInfo, ITraceDataPoints dataDataPoints, Trace2DResultType type)
        {
            RangeAxisInfo = rangeAxisInfo;
            ResultAxisInfo = resultAxisInfo;
            DataPoints = dataDataPoints;
            TraceResultType = type;
        }

        // ITrace2DResultNode
        public ITraceAxisInfo RangeAxisInfo { get; private set; }
        public ITraceAxisInfo ResultAxisInfo { get; private set; }
        public ITraceDataPoints DataPoints { get; private set; }
        public Trace2DResultType TraceResultType { get; private set; }

        // IResultNode
        public override void Accept(IResultNodeVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
}
