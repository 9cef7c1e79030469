/*
 * Exposes plot markers to automation. PlotMarkerApi reads colour, activity and callout state from
 * the marker view model, and changes colour by executing a command on the marker's equation
 * control. Its calculation status and error members all forward to a CalculatableApi built on that
 * same equation control. PlotLineMarkerApi adds line style, line weight and a single rounded
 * position value. The vertical and horizontal subclasses expose that value as XPosition or
 * YPosition. Style and weight changes go through commands, while a position is written straight to
 * the view model.
 */
using System;
using System.Windows.Media;
using Valbeza.Calculation.Core;
using Valbeza.Controls;
using Valbeza.Controls.Core;
using Valbeza.Controls.Plots;
using Valbeza.Controls.Plots.Model;
using Valbeza.Controls.Plots.Presenter;
using Valbeza.Controls.Plots.View;
using Valbeza.Controls.Plots.ViewModel;
using Valbeza.EquationEditor;
using Valbeza.Wpf;

namespace Valbeza.SpiritAutomation
{
    public class PlotMarkerApi : EquationEditorApi, ICalculatableApi
    {
        private readonly BaseMarkerViewModel _marker;
        /// <summary>
        /// Used both as the target of the style and colour commands and as the source of
        /// calculation status.
        /// </summary>
        protected readonly EquationControl _markerEquation;
        private readonly NumberFormat _numberFormat = new NumberFormat();
        /// <summary>
        /// Every calculation and error member below forwards to this object.
        /// </summary>
        private readonly ICalculatableApi _calculatableApi;

        protected PlotMarkerApi(BaseMarkerViewModel lineMarker, EquationControl equationControl)
          :base(equationControl)
        {
            _marker = lineMarker;
            _markerEquation = equationControl;
            _calculatableApi = new CalculatableApi(_markerEquation);
        }

        /// <summary>
        /// Rounds to the format's DecimalPlaces, or to 3 places when that is null; with null,
        /// 2.71828 gives 2.718.
        /// </summary>
        protected double Round(double value)
        {
            return Math.Round(value, _numberFormat.DecimalPlaces ?? 3);
        }

        [SerializableMember]
        public string Color
        {
            get
            {
                return _marker.Color.ToString();
            }
        }

        public bool IsActive
        {
            get { return _marker.IsActive; }
        }

        public bool IsCalloutHidden
        {
            get { return !_marker.ShowCallout; }
        }

        public void SetColor(string color)
        {
            // The command is executed with the marker's equation control as its target.
            PlotControlBase.ChangeTraceColorCommand.Execute(new SolidColorBrush(WpfUtils.WpfColorFromName(color)),
                                                            _markerEquation);
        }

        public void Activate()
        {
            _marker.Activate();
        }

        public SynchronizationStatus SynchronizationStatus
        {
            get { return _calculatableApi.SynchronizationStatus; }
        }

        public CalculatingStatus CalculatingStatus
        {
            get { return _calculatableApi.CalculatingStatus; }
        }

        [SerializableMember]
        public string RegionErrorSExp
        {
            get { return _calculatableApi.RegionErrorSExp; }
        }

        [SerializableMember]
        public int RegionErrorCount
        {
            get { return _calculatableApi.RegionErrorCount; }
        }

        [SerializableMember]
        public string RegionErrorCode
        {
            get { return _calculatableApi.RegionErrorCode; }
        }

        public string RegionErrorText
        {
            get { return _calculatableApi.RegionErrorText; }
        }

        public bool IsCommitted
        {
            get { return _calculatableApi.IsCommitted; }
        }

        [SerializableMember]
        public bool IsEnabled
        {
            get { return _calculatableApi.IsEnabled; }
        }

        public void EvaluateRegion()
        {
            _calculatableApi.EvaluateRegion();
        }

        public void SetIsEnabled(bool enable)
        {
            _calculatableApi.SetIsEnabled(enable);
        }

        /// <summary>
        /// Builds a new wrapper on each read, pairing the marker's display format with its equation
        /// control.
        /// </summary>
        public override NumberFormatApi ResultNumberFormat
        {
            get { return new NumberFormatApi(_marker.DisplayNumberFormat, _markerEquation); }
        }
    }

    public class PlotLineMarkerApi : PlotMarkerApi
    {
        /// <summary>
        /// The same object as the base class's marker, kept with its axis-marker type for the
        /// style, weight and Value members.
        /// </summary>
        private readonly AxisMarkerViewModel _lineMarker;

        internal PlotLineMarkerApi(AxisMarkerViewModel lineMarker, EquationControl equationControl)
        :base(lineMarker, equationControl)
        {
            _lineMarker = lineMarker;
        }

        [SerializableMember]
        public LineStyle LineStyle
        {
            get { return _lineMarker.LineStyle; }
        }

        [SerializableMember]
        public double LineWeight
        {
            get { return _lineMarker.LineWeight; }
        }

        public void SetLineStyle(LineStyle lineStyle)
        {
            PlotControlBase.ChangeTraceLineCommand.Execute(lineStyle, _markerEquation);
        }

        public void SetLineWeight(double lineWeight)
        {
            PlotControlBase.ChangeTraceWeightCommand.Execute(lineWeight, _markerEquation);
        }

        /// <summary>
        /// The marker's Value passed through Round, so its precision follows the marker's number
        /// format.
        /// </summary>
        protected double RoundedValue
        {
            get { return Round(_lineMarker.Value); }
        }

        /// <summary>
        /// Writes Value directly, without a command and without rounding, so a later read may
        /// differ from the value set.
        /// </summary>
        protected void SetPosition(double position)
        {
            _lineMarker.Value = position;
        }
    }

    public class PlotVerticalMarkerApi : PlotLineMarkerApi
    {
        internal PlotVerticalMarkerApi(AxisMarkerViewModel lineMarker, EquationControl equationControl)
        :base(lineMarker, equationControl)
        {
        }

        /// <summary>
        /// The line marker's single value, reported as an x position.
        /// </summary>
        [SerializableMember]
        public double XPosition
        {
            get { return RoundedValue; }
        }

        public void SetXPosition(double position)
        {
            SetPosition(position);
        }
    }

    public class PlotHorizontalMarkerApi : PlotLineMarkerApi
    {
        internal PlotHorizontalMarkerApi(AxisMarkerViewModel lineMarker, EquationControl equationControl)
        :base(lineMarker, equationControl)
        {
        }

        /// <summary>
        /// The line marker's single value, reported as a y position.
        /// </summary>
        [SerializableMember]
        public double YPosition
        {
            get { return RoundedValue; }
        }

        public void SetYPosition(double position)
        {
            SetPosition(position);
        }
    }
}
