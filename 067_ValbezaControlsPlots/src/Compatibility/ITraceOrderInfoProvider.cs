namespace Valbeza.Controls.Compatibility
{
    /// <summary>
    /// Layout inputs of the clustered trace renderers (columns, bars, boxes, errors): the width of
    /// a category slot, the smallest gap between points, and how many traces of the same type the
    /// plot has and where this one stands among them.
    /// </summary>
    public interface ITraceOrderInfoProvider
    {
        double ClusterSpace { get; }
        double PlotMinGap { get; }
        int TraceCountByType { get; }
        int TracePlaceByType { get; }
        bool IsDiscrete { get; }
    }
}
