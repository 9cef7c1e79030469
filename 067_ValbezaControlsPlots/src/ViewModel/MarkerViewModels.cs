using System;
using System.Collections.ObjectModel;
using System.Windows.Media;
using Valbeza.Controls.Core;
using Valbeza.Controls.Plots.Presenter;

namespace Valbeza.Controls.Plots.ViewModel
{
    /// <summary>
    /// A marker of a 2-D plot: its colour, whether it is the active one, and whether its callout
    /// (the math giving its value, beside it) shows.
    /// </summary>
    public abstract class BaseMarkerViewModel : ViewModelBase
    {
        private Color _color = Colors.Black;
        private bool _isActive;
        private bool _showCallout = true;

        public Color Color
        {
            get => _color;
            set
            {
                _color = value;
                OnPropertyChanged();
            }
        }

        public bool IsActive
        {
            get => _isActive;
            set
            {
                _isActive = value;
                OnPropertyChanged();
            }
        }

        public bool ShowCallout
        {
            get => _showCallout;
            set
            {
                _showCallout = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// How the value shows in the callout.
        /// </summary>
        public NumberFormat DisplayNumberFormat { get; } = new NumberFormat();

        /// <summary>
        /// Asks the plot to make this its active marker, its math taking the keyboard.
        /// </summary>
        public event Action<BaseMarkerViewModel> RequestActivation;

        public void Activate() => RequestActivation?.Invoke(this);
    }

    /// <summary>
    /// A marker line across the graph at a value of an axis: a vertical marker at an X value, a
    /// horizontal one at a Y value.
    /// </summary>
    public class AxisMarkerViewModel : BaseMarkerViewModel
    {
        private LineStyle _lineStyle = LineStyle.Dashed;
        private double _lineWeight = 1;
        private double _value;

        public AxisMarkerViewModel(bool isVertical)
        {
            IsVertical = isVertical;
        }

        public bool IsVertical { get; }

        public LineStyle LineStyle
        {
            get => _lineStyle;
            set
            {
                _lineStyle = value;
                OnPropertyChanged();
            }
        }

        public double LineWeight
        {
            get => _lineWeight;
            set
            {
                _lineWeight = value;
                OnPropertyChanged();
            }
        }

        public double Value
        {
            get => _value;
            set
            {
                _value = value;
                OnPropertyChanged();
            }
        }
    }

    /// <summary>
    /// The markers of a 2-D plot.
    /// </summary>
    public class PlotMarkersViewModel
    {
        public ObservableCollection<AxisMarkerViewModel> VerticalMarkers { get; } = new ObservableCollection<AxisMarkerViewModel>();

        public ObservableCollection<AxisMarkerViewModel> HorizontalMarkers { get; } = new ObservableCollection<AxisMarkerViewModel>();
    }

    /// <summary>
    /// What a 2-D plot shows beside its traces: its markers.
    /// </summary>
    public class PlotControlViewModel : ViewModelBase
    {
        public PlotMarkersViewModel Markers { get; } = new PlotMarkersViewModel();
    }
}
