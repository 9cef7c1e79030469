/*
 * Supplies the cluster layout inputs that ClustersTraceRenderer reads: the room per category, the
 * minimum gap for continuous data, how many same-type traces share a cluster and this trace's
 * place among them. The horizontal variant measures along the X axis and the vertical one along
 * the Y axis.
 */
using Valbeza.Controls.Compatibility;

namespace Valbeza.Controls.Plots.Traces
{
    internal abstract class AbstractTraceOrderInfoProvider : ITraceOrderInfoProvider
    {
        protected readonly PlotTrace _plotTrace;
        
        public abstract double ClusterSpace { get; }

        public abstract double PlotMinGap { get; }

        public int TraceCountByType
        {
            get
            {
                // Evaluated on each access rather than stored.
                return PlotGraphControl.GetTraceCountByType(_plotTrace);
            }
        }

        public int TracePlaceByType
        {
            get
            {
                return PlotGraphControl.GetTracePlaceByType(_plotTrace);
            }
        }

        public abstract bool IsDiscrete { get; }

        protected AbstractTraceOrderInfoProvider(PlotTrace plotTrace)
        {
            _plotTrace = plotTrace;
        }
    }

    internal class HorizontalTraceOrderInfoProvider : AbstractTraceOrderInfoProvider
    {
        public HorizontalTraceOrderInfoProvider(PlotTrace plotTrace) : base(plotTrace)
        {
        }

        /// <summary>
        /// Width split into TickMarks + 1 equal parts; width 600 with 5 tick marks gives 100 per
        /// cluster.
        /// </summary>
        public override double ClusterSpace { get { return _plotTrace.ActualWidth / (_plotTrace.XAxis.TickMarks + 1); } }

        /// <summary>
        /// Read from the PlotXMinGapProperty value held on the trace.
        /// </summary>
        public override double PlotMinGap { get { return (double)_plotTrace.GetValue(PlotControl.PlotXMinGapProperty); } }

        public override bool IsDiscrete
        {
            get { return _plotTrace.XAxis.IsDiscrete; }
        }
    }

    internal class VerticalTraceOrderInfoProvider : AbstractTraceOrderInfoProvider
    {
        public VerticalTraceOrderInfoProvider(PlotTrace plotTrace)
            : base(plotTrace)
        {
        }

        /// <summary>
        /// Same split along the height, using the Y axis tick marks.
        /// </summary>
        public override double ClusterSpace { get { return _plotTrace.ActualHeight / (_plotTrace.YAxis.TickMarks + 1); } }

        public override double PlotMinGap
        {
            get { return (double)_plotTrace.GetValue(PlotControl.PlotYMinGapProperty); }
        }

        public override bool IsDiscrete
        {
            get { return _plotTrace.YAxis.IsDiscrete; }
        }
    }
}
