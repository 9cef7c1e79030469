using System.Windows.Media;
using Valbeza.Calculation.Core;
using Valbeza.Controls.Core;
using Valbeza.Controls.Plots.Base3D.ViewModel;
using Valbeza.Controls.Plots.Plot3D.Model;
using Valbeza.Controls.Plots.Presenter;

namespace Valbeza.Controls.Plots.Plot3D.ViewModel
{
    public sealed class Plot3DAxisViewModel : Base3DAxisViewModel
    {
        public Plot3DAxisViewModel(AxesType type) : base(type)
        {
        }
    }

    /// <summary>
    /// A trace of a 3-D plot over its model: its data and its style, which the style commands
    /// change.
    /// </summary>
    public sealed class PlotTraceViewModel3D : ViewModelBase, IPlotTraceViewModel3D
    {
        private readonly IPlotTraceModel3D _model;

        public PlotTraceViewModel3D(IPlotTraceModel3D model)
        {
            _model = model;
            _model.PropertyChanged += ModelPropertyChangedInner;
        }

        /// <summary>
        /// This compares by reference, not by value.
        /// </summary>
        public bool IsOwnModel(IPlotTraceModel3D model) => ReferenceEquals(_model, model);

        public SurfaceData3D VisualData => _model.Data;

        /// <summary>
        /// Without data the type reads as Surface, whatever the model holds.
        /// </summary>
        public TraceType3D VisualDataTypeOrDefault => _model.Data == null ? TraceType3D.Surface : _model.TraceType;

        public Color Color
        {
            // Colors are stored as strings. Color.ToString writes #AARRGGBB, which ColorConverter
            // parses back.
            get => (Color)ColorConverter.ConvertFromString(_model.Color);
            set => _model.Color = value.ToString();
        }

        public Color? SurfaceFill
        {
            // A null fill stays null and is not converted.
            get => _model.SurfaceFill == null ? null : (Color)ColorConverter.ConvertFromString(_model.SurfaceFill);
            set => _model.SurfaceFill = value?.ToString();
        }

        public double Thickness
        {
            get => _model.Thickness;
            set => _model.Thickness = value;
        }

        public TraceSymbol Symbol
        {
            get => _model.Symbol;
            set => _model.Symbol = value;
        }

        public LineStyle LineStyle
        {
            get => _model.LineStyle;
            set => _model.LineStyle = value;
        }

        public int NumberOfPoints
        {
            get => _model.NumberOfPoints;
            set => _model.NumberOfPoints = value;
        }

        public bool IsNumOfPointsMutable => _model.IsNumOfPointsMutable;

        public ICalculatableInfo CalculatableInfo => _model;

        /// <summary>
        /// Once the user picked a style, a new result no longer changes it.
        /// </summary>
        public bool HasUserStyle { get; private set; }

        public void UserChangedStyle()
        {
            // Nothing shown here sets it back to false.
            HasUserStyle = true;
        }
    }
}
