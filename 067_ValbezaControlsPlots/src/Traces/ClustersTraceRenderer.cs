/*
 * Gives cluster-style renderers a shared layout step: OnRender computes the slot size ActualSize
 * and the offset Margin from the order provider, and GetStart turns a data coordinate into the
 * slot's leading edge. Subclasses call base.OnRender before using GetStart or ActualSize.
 */
using System;
using System.Windows;
using System.Windows.Media;
using Valbeza.Controls.Compatibility;
using Valbeza.Controls.Plots.Presenter;

namespace Valbeza.Controls.Plots.Traces
{
    internal abstract class ClustersTraceRenderer : TraceRenderer
    {
        private const double SpaceBetweenClusters = 0.2;
        private const double SpaceBetweenPoints = 0.1;

        private readonly ITraceOrderInfoProvider _traceOrderInfoProvider;

        protected abstract double MaxSize { get; }

        private double Margin { get; set; }
        protected double ActualSize { get; private set; }

        protected ClustersTraceRenderer(IPlotTrace ownerTrace, ITraceOrderInfoProvider traceOrderInfoProvider) 
            : base(ownerTrace)
        {
            _traceOrderInfoProvider = traceOrderInfoProvider;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            if (_traceOrderInfoProvider.IsDiscrete)
            {
                var clusterSpace = _traceOrderInfoProvider.ClusterSpace;
                var traceCountByType = _traceOrderInfoProvider.TraceCountByType;
                var tracePlaceByType = _traceOrderInfoProvider.TracePlaceByType;
                // Splits the cluster into n slots with 0.1-slot gaps between them and 0.2 slot to
                // spare; clusterSpace 100 and n = 1 give 100 / 1.2 = 83.33.
                var actualSpace = clusterSpace / (SpaceBetweenClusters + traceCountByType + (traceCountByType - 1) * SpaceBetweenPoints);
                ActualSize = Math.Min(actualSpace, MaxSize);
                // Places slot p in the cluster and centres a capped slot in its share; with p = 0
                // and no cap the example gives 8.33 - 50 = -41.67, so the slot runs from d - 41.67
                // to d + 41.67.
                Margin = actualSpace * (SpaceBetweenPoints + tracePlaceByType * (1.0 + SpaceBetweenPoints)) + 
                    (actualSpace - ActualSize) / 2.0 - clusterSpace / 2.0;
            }
            else
            {
                // On a continuous axis each item takes 90% of the minimum gap between plotted
                // values.
                var actualSpace = _traceOrderInfoProvider.PlotMinGap * 0.9;
                ActualSize = Math.Min(actualSpace, MaxSize);
                Margin = ActualSize / 2.0 - _traceOrderInfoProvider.PlotMinGap / 2.0;
            }
        }

        protected double GetStart(double d)
        {
            // Discrete axes offset by Margin; continuous axes centre the slot on d.
            return _traceOrderInfoProvider.IsDiscrete ? d + Margin : d - ActualSize / 2.0;
        }
    }
}
