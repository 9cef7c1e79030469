/*
 * Exposes a trace model to views: every member except ImageRendererViewModel passes straight
 * through to ITraceModel, the constructor subscribes ModelPropertyChangedInner to the model's
 * PropertyChanged, and a child view model wraps the model's ImageRendererModel.
 */
using System.Collections.Generic;
using System.Windows;
using Valbeza.Controls.Core;
using Valbeza.Controls.Plots.Presenter;

namespace Valbeza.Controls.Plots.ViewModel
{
    public class TraceViewModel : ViewModelBase
    {
        private readonly ITraceModel _model;

        public ITraceImageRendererViewModel ImageRendererViewModel { get; private set; }

        public TraceViewModel(ITraceModel model)
        {
            _model = model;

            // The model's event keeps a reference to this view model while the subscription
            // stands.
            _model.PropertyChanged += ModelPropertyChangedInner;

            // Created once; the private setter is not used again in this class.
            ImageRendererViewModel = new TraceImageRendererViewModel(_model.ImageRendererModel);
        }

        public bool IsUsingDensityVisualization
        {
            get { return _model.IsUsingDensityVisualization; }
        }

        public PlotType PlotType
        {
            get { return _model.PlotType; }
        }

        public bool RestrictedToDensityPointsOrSolidLine
        {
            get { return _model.RestrictedToDensityPointsOrSolidLine; }
        }

        public bool AreDensityPointsSupported
        {
            get { return _model.AreDensityPointsSupported; }
        }

        public bool ForcedToDensityVisualization
        {
            get { return _model.ForcedToDensityVisualization; }
        }

        /// <summary>
        /// Reads and writes the model's ShouldNotCopyFullResults flag directly; no change
        /// notification is raised here.
        /// </summary>
        public bool ShouldNotCopyResults
        {
            get { return _model.ShouldNotCopyFullResults; }
            set { _model.ShouldNotCopyFullResults = value; }
        }

        /// <summary>
        /// Internal pass-through; the threshold is handled by the model.
        /// </summary>
        internal double GetClosestPlottingCoordinateOnRangeAxis(double value, double threshold)
        {          
            return _model.GetClosestPlottingCoordinateOnRangeAxis(value, threshold);
        }

        internal List<Point> GetGraphPointsForPlottingCoordinateOnRangeAxis(double rangeAxisValue)
        {
            return _model.GetGraphPointsForPlottingCoordinateOnRangeAxis(rangeAxisValue);
        }        
    }
}
