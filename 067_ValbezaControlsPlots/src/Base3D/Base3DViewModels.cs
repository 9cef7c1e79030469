using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using Valbeza.Calculation.Core;
using Valbeza.Controls.Plots.Plot3D.Model;
using Valbeza.Controls.Plots.Presenter;
using Valbeza.Controls.Plots.ViewModel;

namespace Valbeza.Controls.Plots.Base3D.ViewModel
{
    /// <summary>
    /// What dragging the mouse over a 3-D graph does: turn, move or zoom the camera.
    /// </summary>
    public enum CameraControlState
    {
        Spin,
        Pan,
        Zoom
    }

    /// <summary>
    /// A view model whose camera the trackballs move.
    /// </summary>
    public interface IHasCameraTransform
    {
        Transform3D CameraTransform { get; set; }
        event Action ResetTrackball;
        void RequestResetTrackball();
    }

    public interface IPlotAxisViewModel3D : IAxisViewModel
    {
        bool IsActive { get; set; }
    }

    public interface IPlotEquationViewModel3D : IPlotEquationViewModelBase
    {
        IPlotTraceModel3D TraceModel { get; }
        IPlotEquation EquationProxy { get; set; }
    }

    /// <summary>
    /// A trace of a 3-D plot as its view and the style commands see it.
    /// </summary>
    public interface IPlotTraceViewModel3D : INotifyPropertyChanged
    {
        bool IsOwnModel(IPlotTraceModel3D model);
        SurfaceData3D VisualData { get; }
        TraceType3D VisualDataTypeOrDefault { get; }
        Color Color { get; set; }
        Color? SurfaceFill { get; set; }
        double Thickness { get; set; }
        TraceSymbol Symbol { get; set; }
        LineStyle LineStyle { get; set; }
        int NumberOfPoints { get; set; }
        bool IsNumOfPointsMutable { get; }
        /// <summary>
        /// The calculation state and the error of the trace.
        /// </summary>
        ICalculatableInfo CalculatableInfo { get; }
        void UserChangedStyle();
    }

    /// <summary>
    /// An axis of a 3-D plot as its axis view and the axes widget see it.
    /// </summary>
    public abstract class Base3DAxisViewModel : Valbeza.Controls.Core.ViewModelBase, IPlotAxisViewModel3D
    {
        private bool _isActive;
        private bool _isHighlighted;
        private double _height;
        private bool _showTicks = true;
        private bool _showNumbers = true;

        protected Base3DAxisViewModel(AxesType type)
        {
            Type = type;
            PlotAxisModel = new PlotAxisModel3D(type);
            PlotAxisModel.PropertyChanged += (s, e) =>
            {
                OnPropertyChanged(nameof(Start));
                OnPropertyChanged(nameof(End));
                OnPropertyChanged(nameof(TickValues));
            };
        }

        public AxesType Type { get; }

        public PlotAxisModel3D PlotAxisModel { get; }

        public double Start => PlotAxisModel.Start;
        public double End => PlotAxisModel.End;
        public IList<double> TickValues => PlotAxisModel.TickValues;

        public event Action<ICalculatable> CalculatableAdded;
        public event Action RequestFocus;

        protected void FireCalculatableAdded(ICalculatable calculatable) => CalculatableAdded?.Invoke(calculatable);

        public void FireRequestFocus() => RequestFocus?.Invoke();

        public bool IsActive
        {
            get => _isActive;
            set
            {
                _isActive = value;
                OnPropertyChanged(nameof(IsActive));
            }
        }

        public bool IsHighlighted
        {
            get => _isHighlighted;
            set
            {
                _isHighlighted = value;
                OnPropertyChanged(nameof(IsHighlighted));
            }
        }

        public double Height
        {
            get => _height;
            set
            {
                _height = value;
                OnPropertyChanged(nameof(Height));
            }
        }

        /// <summary>
        /// Whether the axis shows its tick marks and their values.
        /// </summary>
        public bool ShowTicks
        {
            get => _showTicks;
            set
            {
                _showTicks = value;
                OnPropertyChanged(nameof(ShowTicks));
            }
        }

        public bool ShowNumbers
        {
            get => _showNumbers;
            set
            {
                _showNumbers = value;
                OnPropertyChanged(nameof(ShowNumbers));
            }
        }
    }

    /// <summary>
    /// The data of the X/Y/Z buttons of the axes widget.
    /// </summary>
    public class PlotAxesWidget3DViewModel
    {
        public PlotAxesWidget3DViewModel(Base3DAxisViewModel x, Base3DAxisViewModel y, Base3DAxisViewModel z)
        {
            XAxis = x;
            YAxis = y;
            ZAxis = z;
        }

        public Base3DAxisViewModel XAxis { get; }
        public Base3DAxisViewModel YAxis { get; }
        public Base3DAxisViewModel ZAxis { get; }
    }
}
