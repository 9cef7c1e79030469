using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Valbeza.Controls.Core;
using Valbeza.Controls.Plots.Presenter;

namespace Valbeza.Controls.Plots
{
	/// <summary>
	/// Where an axis crosses the other axis of the plot: at the other axis' zero, at a tick of it
	/// (TickNumberLock), or at one of its edges.
	/// </summary>
	public enum Positions
	{
		Origin,
		TickNumberLock,
		Bottom,
		Top,
		Left,
		Right
	}

	/// <summary>
	/// Which limit of an axis a label shows: the start, the second tick (the interval) or the end.
	/// </summary>
	public enum AxisLimitLabelType
	{
		Lower,
		Interval,
		Upper
	}

	/// <summary>
	/// The text shown at an axis limit while its expression is hidden.
	/// </summary>
	public class AxisLimitLabel : Label
	{
		public AxisLimitLabelType LabelType { get; set; }
	}

	/// <summary>
	/// Which ticks of an axis are drawn: all of them, or only every n-th one when they would
	/// crowd (their count passes the magnitude threshold).
	/// </summary>
	public class TickScale
	{
		public TickScale(int tickMarks, double threshold)
		{
			TickMarks = tickMarks;
			Step = threshold > 0 && tickMarks > threshold ? (int)Math.Ceiling(tickMarks / threshold) : 1;
		}

		public int TickMarks { get; }
		public int Step { get; }

		public bool ShouldDrawTick(int index)
		{
			return index % Step == 0 || index == TickMarks - 1;
		}
	}

	/// <summary>
	/// Formats tick values: up to 3 significant digits in plain notation, else exponential.
	/// </summary>
	public class TickmarkFormatter
	{
		public static readonly TickmarkFormatter Default = new TickmarkFormatter();

		public string FormatReal(double value) => FormatReal(value, 3);

		/// <summary>
		/// As <see cref="FormatReal(double)"/>, with up to the given number of decimals.
		/// </summary>
		public string FormatReal(double value, int decimals)
		{
			if (double.IsNaN(value))
				return "NaN";
			if (double.IsInfinity(value))
				return value > 0 ? "∞" : "-∞";
			var magnitude = value == 0 ? 0 : Math.Abs(value);
			if (magnitude != 0 && (magnitude >= 1e6 || magnitude < 1e-3))
				return value.ToString("0.##E+0", CultureInfo.InvariantCulture);
			return Math.Round(value, decimals).ToString("0." + new string('#', decimals), CultureInfo.InvariantCulture);
		}
	}

	/// <summary>
	/// Maps plot values of one direction to screen coordinates.
	/// </summary>
	public interface IValueToScreen
	{
		double ValueToScreen(double value);
		EdgeBelongingStatus GetEdgeBelongingStatusForCoordinate(double value);
	}

	/// <summary>
	/// Whether a value lies on the start or end edge of an axis range.
	/// </summary>
	public enum EdgeBelongingStatus
	{
		None,
		Start,
		End
	}

	/// <summary>
	/// An axis of a 2-D plot: its range (Start, End and the tick values between them), the
	/// mapping of values to the screen, the ticks, numbers and limit labels it draws, and the
	/// equation list of the expressions plotted along it.
	/// </summary>
	public abstract class PlotGraphAxis : PlotGraphAxisBase, IPlotAxisView
	{
		private static readonly Type _typeOfThisAxis = typeof(PlotGraphAxis);

		/// <summary>
		/// Share of the length outside the first and last tick on each side, and share between
		/// them: 0.1 + 0.8 + 0.1.
		/// </summary>
		public const double DefaultEdgeTickMarkScale = 0.1;

		internal const string PositionTickMarkPropertyName = "PositionTickmrak";

		#region Dependency properties

		public static readonly DependencyProperty StartProperty =
			DependencyProperty.Register("Start", typeof(double), _typeOfThisAxis,
				new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender, (d, e) => ((PlotGraphAxis)d).OnStartChanged()));

		public static readonly DependencyProperty EndProperty =
			DependencyProperty.Register("End", typeof(double), _typeOfThisAxis,
				new FrameworkPropertyMetadata(10.0, FrameworkPropertyMetadataOptions.AffectsRender, (d, e) => ((PlotGraphAxis)d).OnEndChanged()));

		public static readonly DependencyProperty OrientationProperty =
			DependencyProperty.Register("Orientation", typeof(Orientation), _typeOfThisAxis,
				new FrameworkPropertyMetadata(Orientation.Horizontal,
					FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsRender,
					(d, e) => ((PlotGraphAxis)d).HandleOrientationChanged()));

		public static readonly DependencyProperty ShowTicksProperty =
			DependencyProperty.Register("ShowTicks", typeof(bool), _typeOfThisAxis,
				new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender));

		public static readonly DependencyProperty ShowNumbersProperty =
			DependencyProperty.Register("ShowNumbers", typeof(bool), _typeOfThisAxis,
				new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender));

		public static readonly DependencyProperty ShowArrowHeadProperty =
			DependencyProperty.Register("ShowArrowHead", typeof(bool), _typeOfThisAxis,
				new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender));

		public static readonly DependencyProperty ScalingProperty =
			DependencyProperty.Register("Scaling", typeof(AxisScaling), _typeOfThisAxis,
				new FrameworkPropertyMetadata(AxisScaling.Linear, FrameworkPropertyMetadataOptions.AffectsRender,
					(d, e) => ((PlotGraphAxis)d).FireChanged(nameof(Scaling))));

		/// <summary>
		/// How the tick values are written (their decimal places); the worksheet's unless the axis
		/// has its own.
		/// </summary>
		public static readonly DependencyProperty DisplayNumberFormatProperty =
			AttachedProperties.DisplayNumberFormatProperty.AddOwner(_typeOfThisAxis,
				new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits,
					(d, e) => ((PlotGraphAxis)d).OnDisplayNumberFormatChanged((NumberFormat)e.OldValue, (NumberFormat)e.NewValue)));

		#endregion

		private readonly double _tickMagnitudeThreshold;
		private IList<double> _tickMarksValues;
		private double _offset;
		private int _positionTickMark = -1;
		private bool _isDiscrete;
		private PlotGraphAxis _otherAxis;
		private readonly TickmarkFormatter _formatter = TickmarkFormatter.Default;

		protected PlotGraphAxis(EquationList equationList, int tickMarksDefault, double tickMagnitudeThreshold)
		{
			EquationList = equationList;
			_tickMagnitudeThreshold = tickMagnitudeThreshold;
			TickMarks = tickMarksDefault;
			InitializeLimitLabel(_firstLabel, (s, e) => ShowStartExpression());
			InitializeLimitLabel(_secondLabel, (s, e) => ShowSecondTickExpression());
			InitializeLimitLabel(_lastLabel, (s, e) => ShowEndExpression());
			BindLabelVisibility(_firstLabel, StartExpressionEqn, LimitLabelVisibilityMultiConverter.Instance);
			BindLabelVisibility(_secondLabel, SecondTickExpressionEqn, SecondTicktLabelVisibilityMultiConverter.Instance);
			BindLabelVisibility(_lastLabel, EndExpressionEqn, LimitLabelVisibilityMultiConverter.Instance);
			if (equationList != null)
			{
				equationList.RequestAddEquation += (index, previous) => RequestAddEquation?.Invoke(index, previous);
				equationList.EquationRemoved += (equation, index, previous, direction) => EquationRemoved?.Invoke(equation, index, previous, direction);
				equationList.ActiveEquationChanged += equation => ActiveEquationChanged?.Invoke(equation);
			}
			// A field of the axis's number format is set on its own copy, never on the worksheet's
			// it inherits.
			CommandBindings.Add(new CommandBinding(NumberFormat.SetNumberFormatFieldCommand, (s, e) =>
			{
				OwnDisplayNumberFormat().SetPropertyValueWithCommand(e.Command, (SetPropertyValueCommandParameter)e.Parameter);
				e.Handled = true;
			}));
			UpdateLabels();
		}

		/// <summary>
		/// A label shows while its editor is hidden and the mouse is not over it; the second-tick
		/// label only on a linear axis with more than two ticks.
		/// </summary>
		private void BindLabelVisibility(Label label, EquationControl editor, IMultiValueConverter converter)
		{
			var binding = new MultiBinding { Converter = converter };
			binding.Bindings.Add(new Binding(nameof(Opacity)) { Source = editor });
			binding.Bindings.Add(new Binding(nameof(IsMouseOver)) { Source = editor });
			binding.Bindings.Add(new Binding(nameof(ShowNumbers)) { Source = this });
			binding.Bindings.Add(new Binding(nameof(Scaling)) { Source = this });
			binding.Bindings.Add(new Binding(nameof(TickMarks)) { Source = this });
			label.SetBinding(VisibilityProperty, binding);
		}

		/// <summary>
		/// The list of the expressions plotted along this axis.
		/// </summary>
		public EquationList EquationList { get; }

		public PlotTitle AxisTitle { get; set; }

		#region CLR properties

		public double Start
		{
			get => (double)GetValue(StartProperty);
			set => Dispatch(() => SetValue(StartProperty, value));
		}

		public double End
		{
			get => (double)GetValue(EndProperty);
			set => Dispatch(() => SetValue(EndProperty, value));
		}

		public Orientation Orientation
		{
			get => (Orientation)GetValue(OrientationProperty);
			set => SetValue(OrientationProperty, value);
		}

		public bool ShowTicks
		{
			get => (bool)GetValue(ShowTicksProperty);
			set => SetValue(ShowTicksProperty, value);
		}

		public bool ShowNumbers
		{
			get => (bool)GetValue(ShowNumbersProperty);
			set => SetValue(ShowNumbersProperty, value);
		}

		public bool ShowArrowHead
		{
			get => (bool)GetValue(ShowArrowHeadProperty);
			set => SetValue(ShowArrowHeadProperty, value);
		}

		public AxisScaling Scaling
		{
			get => (AxisScaling)GetValue(ScalingProperty);
			set => Dispatch(() => SetValue(ScalingProperty, value));
		}

		public NumberFormat DisplayNumberFormat
		{
			get => (NumberFormat)GetValue(DisplayNumberFormatProperty);
			set => SetValue(DisplayNumberFormatProperty, value);
		}

		/// <summary>
		/// The minor ticks between the axis' limits: on a logarithmic axis 2 to 9 times each power
		/// of ten; a linear axis has none.
		/// </summary>
		public MinorTickmarks MinorTickmarks => new MinorTickmarks(Scaling, Math.Min(Start, End), Math.Max(Start, End));

		/// <summary>
		/// The tick of this axis at which the other axis stands when placed at the position: before
		/// the first tick (bottom, left), after the last (top, right), or at the tick nearest zero.
		/// </summary>
		public int PositionToTickNumber(Positions position)
		{
			switch (position)
			{
				case Positions.Bottom:
				case Positions.Left:
					return -1;
				case Positions.Top:
				case Positions.Right:
					return TickMarks;
				default:
					int index = 0;
					FindClosestTickValueToZero(ref index);
					return index;
			}
		}

		public virtual bool IsDiscrete
		{
			get => _isDiscrete;
			set
			{
				if (_isDiscrete == value)
					return;
				_isDiscrete = value;
				HandleDiscreteChanged();
				FireChanged(nameof(IsDiscrete));
			}
		}

		/// <summary>
		/// Edges of a discrete axis get the same share as the intervals between ticks.
		/// </summary>
		public bool ScaleEdgeEvenly { get; set; }

		/// <summary>
		/// A pattern replaces the numbered ticks (effects plots); null for an ordinary axis.
		/// </summary>
		public object TickmarksPattern { get; set; }

		public bool HasOriginPositioning { get; set; }

		/// <summary>
		/// The screen position (from the left, or the top) where the other axis crosses this one.
		/// </summary>
		public double Offset
		{
			get => _offset;
			set
			{
				if (_offset.Equals(value))
					return;
				_offset = value;
				FireChanged(nameof(Offset));
			}
		}

		/// <summary>
		/// The tick of the other axis this axis stands at: -1 and the other axis' TickMarks are its
		/// near and far edges.
		/// </summary>
		public int PositionTickMark
		{
			get => _positionTickMark;
			set
			{
				if (_positionTickMark == value)
					return;
				_positionTickMark = value;
				PositionTickMarkChanged(value);
				FireChanged(PositionTickMarkPropertyName);
			}
		}

		public virtual int PositionValue
		{
			get => PositionTickMark;
			set => ApplyTickNumber(value, false);
		}

		public abstract Positions Position { get; set; }

		public PlotGraphAxis OtherAxis
		{
			get => _otherAxis;
			set => SetOtherAxis(value);
		}

		protected virtual void SetOtherAxis(PlotGraphAxis value)
		{
			_otherAxis = value;
		}

		public IList<double> TickMarksValues
		{
			get => _tickMarksValues;
			set
			{
				_tickMarksValues = value;
				UpdateLabels();
				InvalidateVisual();
				InvalidateArrange();
				FireChanged(nameof(TickMarksValues));
			}
		}

		/// <summary>
		/// The tick values as the axis writes them.
		/// </summary>
		public string[] Labels { get; private set; }

		public double LinearizedStart => Linearize(Start);
		public double LinearizedEnd => Linearize(End);

		public virtual Pair<double, double> ClipBounds => new Pair<double, double>(Start, End);

		public double EdgeTickMarkScale => ScaleEdgeEvenly && TickMarks > 1 ? 1.0 / (TickMarks + 1) : DefaultEdgeTickMarkScale;

		public double MainTicksRangeScale => 1.0 - 2 * EdgeTickMarkScale;

		#endregion

		#region IPlotAxisView

		public event Action<int, int> RequestAddEquation;
		public event Action<IPlotEquation, int, int, Direction> EquationRemoved;
		public event Action<IPlotEquation> ActiveEquationChanged;
		public event PropertyChangedEventHandler PropertyChanged;

		public IPlotEquation this[int index] => EquationList[index];

		public IEquationListItem AddEquation(int index) => EquationList.AddEquation(index);

		public void AddEquation(int index, IEquationListItem item) => EquationList.AddItemToLegend(index, item, false);

		public IEquationListItem RemoveEquation(int index, int previousIndex, Direction direction) =>
			EquationList.RemoveItemAt(index, previousIndex, direction);

		public void AddTraceToEquation(IPlotTrace trace, IPlotEquation equation) => EquationList.AddTraceToEquation(trace, equation);

		public void AddTraceToEquation(IPlotTrace trace, IPlotEquation equation, int index) =>
			EquationList.AddTraceToEquation(trace, equation, index);

		public void RemoveTraceFromEquation(int traceIndex, IPlotEquation equation) =>
			EquationList.RemoveTraceFromEquation(traceIndex, equation);

		public double StartValue
		{
			get => Start;
			set => Start = value;
		}

		public double EndValue
		{
			get => End;
			set => End = value;
		}

		IEquationControl IPlotAxisView.StartExpressionEqn => StartExpressionEqn;
		IEquationControl IPlotAxisView.SecondTickExpressionEqn => SecondTickExpressionEqn;
		IEquationControl IPlotAxisView.EndExpressionEqn => EndExpressionEqn;

		#endregion

		protected void FireChanged(string propertyName = null)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName ?? PositionTickMarkPropertyName));
		}

		internal void FireShowGridLinesChanged()
		{
			FireChanged(nameof(ShowGridLines));
			InvalidateVisual();
		}

		internal void FireTickMarksChanged()
		{
			FireChanged(nameof(TickMarks));
		}

		internal void GridLineColorPropertyChanged()
		{
			FireChanged(nameof(GridLineColor));
		}

		private void OnStartChanged()
		{
			UpdateLabels();
			HandleStartChanged();
			FireChanged(nameof(StartValue));
		}

		private void OnEndChanged()
		{
			UpdateLabels();
			HandleEndChanged();
			FireChanged(nameof(EndValue));
		}

		protected virtual void HandleStartChanged() { }
		protected virtual void HandleEndChanged() { }
		protected virtual void HandleDiscreteChanged() { }
		protected virtual void HandleOrientationChanged() { InvalidateMeasure(); }
		protected virtual void PositionTickMarkChanged(int tickNumber) { }
		protected virtual void SetTicksExpressionsEqnVisibility(Visibility visibility)
		{
			StartExpressionEqn.Visibility = SecondTickExpressionEqn.Visibility = EndExpressionEqn.Visibility = visibility;
		}

		protected virtual void SecondTickExpressionEqn_NavigateOffOfEquation(Direction direction) { }

		protected abstract bool ShouldArrangeConvertedEquationsHorizontally();
		protected abstract void MouseMoveDraw(DrawingContext drawingContext);
		protected abstract void ApplyTickNumber(int tickNumber, bool hasOriginPositioning);
		public abstract void MoveToValue(double value);
		public abstract void MoveByValue(double value);
		public abstract bool FindClosestTickValueToZero(ref int index);
		public abstract void UpdateAxisOriginPositions();

		public virtual double GetPerpendicularAxisPositionRatio() => 0.0;

		#region Ticks and screen mapping

		/// <summary>
		/// The value as it is laid out along the axis: its logarithm on a logarithmic axis.
		/// </summary>
		internal double Linearize(double value)
		{
			return Scaling == AxisScaling.Linear ? value : value > 0 ? Math.Log10(value) : double.NaN;
		}

		internal double Delinearize(double value)
		{
			return Scaling == AxisScaling.Linear ? value : Math.Pow(10, value);
		}

		/// <summary>
		/// The length of the axis: its width when horizontal, its height when vertical; the actual
		/// size once laid out, else the desired one.
		/// </summary>
		public double Length(bool actual)
		{
			var size = actual && (ActualWidth > 0 || ActualHeight > 0) ? RenderSize : DesiredSize;
			return Orientation == Orientation.Horizontal ? size.Width : size.Height;
		}

		/// <summary>
		/// A screen position counted from the start of the axis: from the left, or from the bottom
		/// of a vertical axis.
		/// </summary>
		protected double GetRealOffset(double offset)
		{
			return Orientation == Orientation.Vertical ? Length(true) - offset : offset;
		}

		public TickScale GetMajorTickmaks()
		{
			return new TickScale(TickMarks, _tickMagnitudeThreshold);
		}

		/// <summary>
		/// Position of a tick counted from the start of the axis; -1 and TickMarks are the edges.
		/// </summary>
		public double GetTickRelativePosition(int tickNumber)
		{
			if (tickNumber < 0)
				return 0.0;
			if (tickNumber >= TickMarks)
				return 1.0;
			if (TickMarks == 1)
				return 0.5;
			return EdgeTickMarkScale + MainTicksRangeScale * tickNumber / (TickMarks - 1);
		}

		public double GetTickPosition(TickScale scale, int tickNumber)
		{
			return GetTickPositionByTickNumber(tickNumber);
		}

		/// <summary>
		/// Screen position of a tick: from the left, or from the top of a vertical axis.
		/// </summary>
		public double GetTickPositionByTickNumber(int tickNumber)
		{
			var fromStart = GetTickRelativePosition(tickNumber) * Length(true);
			return Orientation == Orientation.Vertical ? Length(true) - fromStart : fromStart;
		}

		protected virtual double GetAxisStartPosition() => GetTickPositionByTickNumber(0);

		protected virtual double GetAxisEndPosition() => GetTickPositionByTickNumber(TickMarks - 1);

		public virtual Point2ScreenHelper Helper => new Point2ScreenHelper(this);

		public double Point2Screen(double value) => Helper.Point2Screen(value);

		public double Screen2Point(double offset) => Helper.Screen2Point(offset);

		/// <summary>
		/// Maps values to screen positions along an axis. Built from the axis at one moment, so a
		/// renderer maps all the points of a pass with the same range.
		/// </summary>
		public class Point2ScreenHelper : IValueToScreen
		{
			protected double _start;
			protected double _end;
			protected double _axisLenght;
			protected double _firstTickPostion;
			protected double _lastTickPositoin;
			private readonly Func<double, double> _linearize = v => v;
			private readonly Func<double, double> _delinearize = v => v;

			/// <summary>
			/// Identity mapping over a length, for an element without an axis.
			/// </summary>
			public Point2ScreenHelper(double length)
			{
				_start = 0;
				_end = length;
				_axisLenght = length;
				_firstTickPostion = 0;
				_lastTickPositoin = length;
			}

			public Point2ScreenHelper(PlotGraphAxis axis)
			{
				_linearize = axis.Linearize;
				_delinearize = axis.Delinearize;
				_start = axis.LinearizedStart;
				_end = axis.LinearizedEnd;
				_axisLenght = _end - _start;
				_firstTickPostion = axis.GetAxisStartPosition();
				_lastTickPositoin = axis.GetAxisEndPosition();
			}

			public virtual double Point2Screen(double value)
			{
				var linear = _linearize(value);
				if (_axisLenght == 0 || double.IsNaN(linear))
					return double.NaN;
				return (linear - _start) / _axisLenght * (_lastTickPositoin - _firstTickPostion) + _firstTickPostion;
			}

			public virtual double Screen2Point(double offset)
			{
				var span = _lastTickPositoin - _firstTickPostion;
				if (span == 0)
					return _start;
				return _delinearize((offset - _firstTickPostion) / span * _axisLenght + _start);
			}

			internal virtual bool Contains(double coordinate)
			{
				var linear = _linearize(coordinate);
				return linear >= Math.Min(_start, _end) && linear <= Math.Max(_start, _end);
			}

			double IValueToScreen.ValueToScreen(double value) => Point2Screen(value);

			EdgeBelongingStatus IValueToScreen.GetEdgeBelongingStatusForCoordinate(double value)
			{
				var linear = _linearize(value);
				if (DoubleComparer.DefaultDoubleComparer.Compare(linear, _start) == 0)
					return EdgeBelongingStatus.Start;
				if (DoubleComparer.DefaultDoubleComparer.Compare(linear, _end) == 0)
					return EdgeBelongingStatus.End;
				return EdgeBelongingStatus.None;
			}
		}

		#endregion

		#region Labels and numbers

		private int Decimals => DisplayNumberFormat?.DecimalPlaces ?? 3;

		/// <summary>
		/// The ticks are written again in a new format, or when a field of it is set.
		/// </summary>
		private void OnDisplayNumberFormatChanged(NumberFormat oldFormat, NumberFormat newFormat)
		{
			if (oldFormat != null)
				oldFormat.PropertyChanged -= HandleDisplayNumberFormatFieldChanged;
			if (newFormat != null)
				newFormat.PropertyChanged += HandleDisplayNumberFormatFieldChanged;
			UpdateLabels();
			InvalidateVisual();
		}

		private void HandleDisplayNumberFormatFieldChanged(object sender, PropertyChangedEventArgs e)
		{
			UpdateLabels();
			InvalidateVisual();
		}

		/// <summary>
		/// The axis's own number format: a copy of the one it inherits, set on it.
		/// </summary>
		internal NumberFormat OwnDisplayNumberFormat() => AttachedProperties.GetOwnFormat<NumberFormat>(this, DisplayNumberFormatProperty, format => format.Clone());

		private void UpdateLabels()
		{
			var values = TickMarksValues;
			Labels = values == null ? null : values.Select(v => _formatter.FormatReal(v, Decimals)).ToArray();
			_firstLabel.Content = _formatter.FormatReal(Start, Decimals);
			_lastLabel.Content = _formatter.FormatReal(End, Decimals);
			_secondLabel.Content = values != null && values.Count > 1 ? _formatter.FormatReal(values[1], Decimals) : string.Empty;
		}

		public string GetFormattedMin() => _formatter.FormatReal(Start, Decimals);

		public string GetFormattedMax() => _formatter.FormatReal(End, Decimals);

		protected FormattedText GetTickValueTextByTickNumber(int tickNumber, Brush brush)
		{
			var text = Labels != null && tickNumber >= 0 && tickNumber < Labels.Length ? Labels[tickNumber] : string.Empty;
			return new FormattedText(text, CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
				new Typeface(FontConstants.DefaultMathFontFamily, FontStyles.Normal, FontWeights.Normal, FontStretches.Normal),
				8, brush, 1.0);
		}

		#endregion

		#region Limit expressions

		public void SetStartExpression(string sExpression) => StartExpressionEqn.EquationSExpression = sExpression;
		public void SetSecondTickExpression(string sExpression) => SecondTickExpressionEqn.EquationSExpression = sExpression;
		public void SetEndExpression(string sExpression) => EndExpressionEqn.EquationSExpression = sExpression;

		protected override void ShowLimitsExpressions()
		{
			ShowStartExpression();
			ShowSecondTickExpression();
			ShowEndExpression();
		}

		protected override void HideLimitsExpressions()
		{
			HideStartExpression();
			HideSecondTickExpression();
			HideEndExpression();
		}

		/// <summary>
		/// The limit editors in the order Tab visits them.
		/// </summary>
		public virtual IEnumerable<EquationControl> CollectElementsForTraversal()
		{
			yield return StartExpressionEqn;
			yield return SecondTickExpressionEqn;
			yield return EndExpressionEqn;
		}

		/// <summary>
		/// When focus leaves this axis' editors for an element outside the given axes, the editors
		/// are hidden; true when this axis handled the change.
		/// </summary>
		public bool HandleAncestorLostFocus(DependencyObject oldFocused, DependencyObject newFocused,
			IEnumerable<PlotGraphAxis> axes, Action onHandled)
		{
			if (oldFocused == null || !CollectElementsForTraversal().Any(e => ReferenceEquals(e, oldFocused) || e.IsAncestorOf(oldFocused)))
				return false;
			if (newFocused != null && axes.Any(axis => axis.IsAncestorOf(newFocused)))
				return false;
			HideLimitsExpressions();
			onHandled?.Invoke();
			return true;
		}

		protected override void HookToViewModel()
		{
			ViewModel.PropertyChanged += ViewModelPropertyChanged;
			PushViewModel();
		}

		protected override void UnhookFromViewModel()
		{
			ViewModel.PropertyChanged -= ViewModelPropertyChanged;
		}

		private void ViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			PushViewModel();
		}

		/// <summary>
		/// An axis driven by a view model (the 3-D axes) takes its range and ticks from it.
		/// </summary>
		private void PushViewModel()
		{
			Start = ViewModel.Start;
			End = ViewModel.End;
			if (ViewModel.TickValues != null)
			{
				TickMarks = ViewModel.TickValues.Count;
				TickMarksValues = ViewModel.TickValues;
			}
		}

		#endregion

		#region Layout

		protected override int VisualChildrenCount => VisualChildren.Count;

		protected override Visual GetVisualChild(int index) => VisualChildren[index];

		protected override Size MeasureOverride(Size availableSize)
		{
			var childConstraint = new Size(double.PositiveInfinity, double.PositiveInfinity);
			foreach (UIElement child in VisualChildren)
				child.Measure(childConstraint);
			var width = double.IsInfinity(availableSize.Width) ? 100 : availableSize.Width;
			var height = double.IsInfinity(availableSize.Height) ? 100 : availableSize.Height;
			return new Size(width, height);
		}

		protected override Size ArrangeOverride(Size finalSize)
		{
			return finalSize;
		}

		protected void ArrangeSecondTickExpressionEqn(Point position)
		{
			SecondTickExpressionEqn.Arrange(new Rect(position, SecondTickExpressionEqn.DesiredSize));
		}

		protected Rect SecondLabelRectangle(Point position)
		{
			return new Rect(position, _secondLabel.DesiredSize);
		}

		#endregion
	}
}
