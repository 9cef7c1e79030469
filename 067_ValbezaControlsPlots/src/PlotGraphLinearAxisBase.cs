using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Valbeza.Controls.Plots
{
	/// <summary>
	/// A straight axis: its line runs along the element at coordinate 0 of the other direction
	/// (the top edge of a horizontal axis, the left edge of a vertical one), with ticks across it,
	/// numbers beside it and the limit editors and labels at its first, second and last ticks.
	/// </summary>
	public abstract class PlotGraphLinearAxisBase : PlotGraphAxis
	{
		private const double TickHalfSize = 2;
		private const double LabelGap = 3;

		protected PlotGraphLinearAxisBase(EquationList equationList, int tickMarksDefault, double tickMagnitudeThreshold)
			: base(equationList, tickMarksDefault, tickMagnitudeThreshold)
		{
		}

		/// <summary>
		/// The splitter of the plot grid that positions this axis across the other one.
		/// </summary>
		public virtual GridSplitter Splitter { get; set; }

		/// <summary>
		/// A tick across the axis line at a screen position along it.
		/// </summary>
		protected LineGeometry GetTickLine(double position, int size)
		{
			return Orientation == Orientation.Horizontal
				? new LineGeometry(new Point(position, -size), new Point(position, size))
				: new LineGeometry(new Point(-size, position), new Point(size, position));
		}

		/// <summary>
		/// Where a tick's number goes: centred below a horizontal axis, left of a vertical one.
		/// </summary>
		protected Point GetLabelPosition(double tickPosition, Size size)
		{
			return Orientation == Orientation.Horizontal
				? new Point(tickPosition - size.Width / 2, LabelGap)
				: new Point(-LabelGap - size.Width, tickPosition - size.Height / 2);
		}

		protected FormattedText GetTickValueTextAndPositionByTickNumber(int tickNumber, Brush brush, out Point position)
		{
			var text = GetTickValueTextByTickNumber(tickNumber, brush);
			position = GetLabelPosition(GetTickPositionByTickNumber(tickNumber), new Size(text.Width, text.Height));
			return text;
		}

		protected override void OnRender(DrawingContext drawingContext)
		{
			var length = Length(true);
			var pen = new Pen(LineBrush, 0.75);
			var axisEnd = Orientation == Orientation.Horizontal ? new Point(length, 0) : new Point(0, 0);
			var axisStart = Orientation == Orientation.Horizontal ? new Point(0, 0) : new Point(0, length);
			// A wide transparent line makes the thin axis easy to hit.
			drawingContext.DrawLine(new Pen(Brushes.Transparent, 8), axisStart, axisEnd);
			drawingContext.DrawLine(pen, axisStart, axisEnd);

			if (ShowArrowHead)
				drawingContext.DrawGeometry(LineBrush, null, ArrowHead(axisEnd));

			if (TickMarksValues == null || TickmarksPattern != null)
				return;

			var scale = GetMajorTickmaks();
			var otherLength = OtherAxis?.Length(true) ?? 0;
			for (var i = 0; i < TickMarks; i++)
			{
				var position = GetTickPositionByTickNumber(i);
				if (ShowGridLines && otherLength > 0)
				{
					var gridPen = new Pen(GridLineBrush, 0.5);
					if (Orientation == Orientation.Horizontal)
						drawingContext.DrawLine(gridPen, new Point(position, -Offset), new Point(position, otherLength - Offset));
					else
						drawingContext.DrawLine(gridPen, new Point(-Offset, position), new Point(otherLength - Offset, position));
				}
				if (ShowTicks && scale.ShouldDrawTick(i))
					drawingContext.DrawGeometry(null, pen, GetTickLine(position, (int)TickHalfSize));
				// The first, second and last values stand in the limit labels.
				if (ShowNumbers && scale.ShouldDrawTick(i) && i > 1 && i < TickMarks - 1)
				{
					var text = GetTickValueTextAndPositionByTickNumber(i, NumbersBrush, out var textPosition);
					drawingContext.DrawText(text, textPosition);
				}
			}
		}

		private Geometry ArrowHead(Point tip)
		{
			var figure = Orientation == Orientation.Horizontal
				? new[] { tip, new Point(tip.X - 5, tip.Y - 2.5), new Point(tip.X - 5, tip.Y + 2.5) }
				: new[] { tip, new Point(tip.X - 2.5, tip.Y + 5), new Point(tip.X + 2.5, tip.Y + 5) };
			var geometry = new StreamGeometry();
			using (var context = geometry.Open())
			{
				context.BeginFigure(figure[0], true, true);
				context.LineTo(figure[1], false, false);
				context.LineTo(figure[2], false, false);
			}
			return geometry;
		}

		/// <summary>
		/// The start, second-tick and end editors and labels stand at ticks 0, 1 and the last.
		/// </summary>
		protected override Size ArrangeOverride(Size finalSize)
		{
			ArrangeAtTick(StartExpressionEqn, 0);
			ArrangeAtTick(_firstLabel, 0);
			ArrangeAtTick(SecondTickExpressionEqn, 1);
			ArrangeAtTick(_secondLabel, 1);
			ArrangeAtTick(EndExpressionEqn, TickMarks - 1);
			ArrangeAtTick(_lastLabel, TickMarks - 1);
			return base.ArrangeOverride(finalSize);
		}

		private void ArrangeAtTick(UIElement element, int tickNumber)
		{
			var position = GetLabelPosition(GetTickPositionByTickNumber(Math.Max(0, tickNumber)), element.DesiredSize);
			element.Arrange(new Rect(position, element.DesiredSize));
		}
	}

	/// <summary>
	/// The radius axis of a polar plot: it runs from the centre of the plot (its first tick) to the
	/// circle of the angular axis (its last).
	/// </summary>
	internal sealed class PlotGraphRadialAxis : PlotGraphLinearAxisBase
	{
		internal PlotGraphRadialAxis(EquationList equationList)
			: base(equationList,
				Model.AxisModelDefinitionCollection.Instance[Presenter.AxesType.Y, Presenter.PlotType.Polar].TickMarksDefault,
				Model.AxisModelDefinitionCollection.Instance[Presenter.AxesType.Y, Presenter.PlotType.Polar].DefaultTickMagnitudeThreashold)
		{
			Orientation = Orientation.Horizontal;
		}

		private double Radius => Math.Min(RenderSize.Width, RenderSize.Height) / 2;

		/// <summary>
		/// The top left of an element of the given width placed below tick i, offset down.
		/// </summary>
		public Point GetTickMarkPositionByIndex(int index, double width, double offset)
		{
			var ratio = TickMarks > 1 ? (double)index / (TickMarks - 1) : 0;
			var x = Radius + ratio * Radius * PlotGraphAngularAxis.RadiusRatio;
			return new Point(x - width / 2, Radius + offset);
		}

		protected override double GetAxisStartPosition() => GetTickMarkPositionByIndex(0, 0, 0).X;

		protected override double GetAxisEndPosition() => GetTickMarkPositionByIndex(TickMarks - 1, 0, 0).X;

		/// <summary>
		/// The plot is clipped to the circle of radius End around the centre.
		/// </summary>
		public override Pair<double, double> ClipBounds => new Pair<double, double>(-End, End);

		/// <summary>
		/// Radius values map upward from the centre, the vertical counterpart of the angular axis'
		/// horizontal mapping.
		/// </summary>
		public override Point2ScreenHelper Helper => new VerticalHelper(this);

		private sealed class VerticalHelper : Point2ScreenHelper
		{
			public VerticalHelper(PlotGraphRadialAxis axis) : base(axis)
			{
				var center = axis.Radius;
				_firstTickPostion = center;
				_lastTickPositoin = center - axis.Radius * PlotGraphAngularAxis.RadiusRatio;
			}

			public override double Point2Screen(double offset)
			{
				return offset / _axisLenght * (_lastTickPositoin - _firstTickPostion) + _firstTickPostion;
			}

			internal override bool Contains(double coordinate) => true;
		}

		public override Positions Position
		{
			get => Positions.Origin;
			// ReSharper disable once ValueParameterNotUsed
			set { }
		}

		protected override bool ShouldArrangeConvertedEquationsHorizontally() => true;
		protected override void MouseMoveDraw(DrawingContext drawingContext) { }
		protected override void ApplyTickNumber(int tickNumber, bool hasOriginPositioning) { }
		public override void MoveToValue(double value) { }
		public override void MoveByValue(double value) { }
		public override bool FindClosestTickValueToZero(ref int index) => true;
		public override void UpdateAxisOriginPositions() { }

		protected override void OnRender(DrawingContext drawingContext)
		{
			var pen = new Pen(LineBrush, 0.5);
			var start = GetTickMarkPositionByIndex(0, 0, 0);
			var end = GetTickMarkPositionByIndex(TickMarks - 1, 0, 0);
			drawingContext.DrawLine(pen, new Point(start.X, Radius), new Point(end.X, Radius));
			if (!ShowNumbers || Labels == null)
				return;
			// The last value stands in the end label; the others are drawn below their ticks.
			for (var i = 1; i < TickMarks - 1; i++)
			{
				var text = GetTickValueTextByTickNumber(i, NumbersBrush);
				drawingContext.DrawText(text, GetTickMarkPositionByIndex(i, text.Width, 3));
			}
		}

		protected override Size ArrangeOverride(Size finalSize)
		{
			var last = TickMarks - 1;
			EndExpressionEqn.Arrange(new Rect(GetTickMarkPositionByIndex(last, EndExpressionEqn.DesiredSize.Width, 3), EndExpressionEqn.DesiredSize));
			_lastLabel.Arrange(new Rect(GetTickMarkPositionByIndex(last, _lastLabel.DesiredSize.Width, 3), _lastLabel.DesiredSize));
			StartExpressionEqn.Visibility = _firstLabel.Visibility = Visibility.Collapsed;
			SecondTickExpressionEqn.Visibility = _secondLabel.Visibility = Visibility.Collapsed;
			return finalSize;
		}

		public override System.Collections.Generic.IEnumerable<EquationControl> CollectElementsForTraversal()
		{
			yield return EndExpressionEqn;
		}
	}
}
