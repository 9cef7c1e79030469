/*
 * Draws the angular axis of a polar plot: a circle at 0.8 of half the smaller side, with tick
 * lines and degree labels from 0 to 360 by default. The start and end editors and labels stay
 * collapsed. Only the second-tick editor and label are arranged, at tick index 1, and index 1 is
 * skipped when drawing numbers. Clip bounds, screen positions and the effective range are taken
 * from OtherAxis, which must be a PlotGraphRadialAxis. Position, origin movement, discreteness and
 * tick-change hooks are fixed or empty here.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using JetBrains.Annotations;
using Valbeza.Calculation;
using Valbeza.Calculation.Core;
using Valbeza.Controls.Core;
using Valbeza.Controls.Plots.Model;
using Valbeza.Controls.Plots.Presenter;
using static Valbeza.DebugTools;

namespace Valbeza.Controls.Plots
{
	// ReSharper disable once InconsistentNaming
	internal sealed class PlotGraphAngularAxis : PlotGraphAxis
	{
		/// <summary>
		/// Fraction of Radius used for the axis circle; e.g. a 200x150 size gives Radius 75, a
		/// circle radius of 60 and a TickOffset of 15.
		/// </summary>
		public const double RadiusRatio = 0.8;

		#region Constructor
		static PlotGraphAngularAxis()
		{
			// Start and end are in degrees; tick values are converted to radians wherever they are
			// drawn.
			StartProperty.OverrideMetadata( typeof (PlotGraphAngularAxis), new FrameworkPropertyMetadata( 0.0) );

			EndProperty.OverrideMetadata( typeof(PlotGraphAngularAxis), new FrameworkPropertyMetadata( 360.0 ) );
		}

		internal PlotGraphAngularAxis( EquationList equationList )
			: base( equationList, AxisModelDefinitionCollection.Instance[AxesType.Angular, PlotType.Polar].TickMarksDefault,
					AxisModelDefinitionCollection.Instance[AxesType.Angular, PlotType.Polar].DefaultTickMagnitudeThreashold )
		{
			// ArrangeOverride asserts that these four elements stay collapsed.
			StartExpressionEqn.Visibility = _firstLabel.Visibility = Visibility.Collapsed;
			EndExpressionEqn.Visibility = _lastLabel.Visibility = Visibility.Collapsed;
		}

		#endregion // Constructor

		#region Positioning
		private Point GetTickMarkElementPosition(int index, UIElement element)
		{
			return GetTickMarkPositionByIndex( index, element.DesiredSize );
		}

		protected override Size ArrangeOverride(Size finalSize)
		{
			// The label and editor are each placed at tick index 1 using their own desired sizes.
			Point p = GetTickMarkElementPosition( 1, _secondLabel );
			Point p2 = GetTickMarkElementPosition( 1, SecondTickExpressionEqn);
	
			// No Log in polar Plots
			DevAssert( Scaling != AxisScaling.Logarithmic );

			ArrangeSecondTickExpressionEqn(p2);

			// Arranged only when there is more than one tick mark, so that index 1 is a valid
			// tick.
			if( DevAssert( TickMarks > 1 ).Passed )
				_secondLabel.Arrange( SecondLabelRectangle( p ) );

			DevAssert( SecondTickExpressionEqn.Visibility == Visibility.Visible
				&& StartExpressionEqn.Visibility == Visibility.Collapsed
				&& _firstLabel.Visibility == StartExpressionEqn.Visibility
				&& EndExpressionEqn.Visibility == Visibility.Collapsed
				&& _lastLabel.Visibility == EndExpressionEqn.Visibility	);

			Size result = base.ArrangeOverride(finalSize);
			DevAssert( IsMeasureValid );
			return result;
		}

		protected override void SetTicksExpressionsEqnVisibility(Visibility visibility)
		{
			// intentionally left blank
		}
		#endregion // Positioning

		#region Visual Overrides

		#region Measure

		protected override Size MeasureOverride(Size constraint)
		{
			// Measures as a square on the smaller side so the circle fits; e.g. a 300x200
			// constraint is measured as 200x200.
			double size = Math.Min( constraint.Height, constraint.Width );
			return base.MeasureOverride(new Size( size, size ) );
		}

		#endregion

		protected override void OnRender( DrawingContext drawingContext )
		{
			Draw( drawingContext,  LineBrush, LineBrush, 0.5 );
		}

		protected override HitTestResult HitTestCore(PointHitTestParameters hitTestParameters)
		{
			
			// The radial axis's last label can lie over this axis. Clicks inside it are forwarded
			// to the radial axis by transforming the point into its coordinates. Other points use
			// the base hit test.
			Size lastLabelDesiredSize = OtherAxis._lastLabel.DesiredSize;
			if( lastLabelDesiredSize != Size.Empty && OtherAxis is PlotGraphRadialAxis )
			{
				Rect lastLabelRect = new Rect( lastLabelDesiredSize );
				int i = OtherAxis.TickMarks - 1;
				Point pos =  (OtherAxis as PlotGraphRadialAxis).GetTickMarkPositionByIndex( i, lastLabelDesiredSize.Width, 3 );
				lastLabelRect.X = pos.X;
				lastLabelRect.Y = pos.Y;
				if( lastLabelRect.Contains(  hitTestParameters.HitPoint ) )
				{
					GeneralTransform transform = TransformToVisual( OtherAxis );
					// the visual has been found use that HitTest to do this hittest
					return VisualTreeHelper.HitTest( OtherAxis, transform.Transform( hitTestParameters.HitPoint ) );
				}
			}
			return base.HitTestCore( hitTestParameters );
		}
		#endregion // Visual Overrides

		public override System.Collections.Generic.IEnumerable< EquationControl > CollectElementsForTraversal()
		{
		    yield return SecondTickExpressionEqn;
		}

		protected override void SecondTickExpressionEqn_NavigateOffOfEquation(Direction direction)
		{
		}

		#region Axis Drawing
		public void Draw( DrawingContext drawingContext, Brush fill, Brush stroke, double strokeThickness)
		{
			// An invisible 10-unit stroke along the circle makes the area around the thin line
			// hit-testable.
			Pen lineLess = new Pen( Brushes.Transparent, 10 );
			drawingContext.DrawGeometry( null, lineLess, AxisCircleGeometry() );

			Pen linePen = new Pen(stroke, strokeThickness);
			drawingContext.DrawGeometry(  null, linePen, AxisCircleGeometry() );

			if (ShowTicks)
			{
				TickScale scale = GetMajorTickmaks();
				drawingContext.DrawGeometry(null, linePen, GetTickmarksGeometry(scale));
			}

			if (ShowNumbers && Labels != null)
			{
				DrawNumbers(drawingContext, stroke );
			}
		}

		private Geometry GetTickmarksGeometry(TickScale scale)
		{
			GeometryGroup group = new GeometryGroup();
			// The last tick is skipped, so on a 0 to 360 range the final 360 mark is not drawn on
			// top of 0.
			for (int i = 0; i < TickMarks - 1; i++)
			{
				// Degrees to radians; e.g. 90 gives π/2.
				double angle = TickMarksValues[i] / 180 * Math.PI;

				if (scale.ShouldDrawTick(i))
					group.Children.Add(GetTickLine(angle, 2));
			}
			return group;
		}

		private double Radius
		{
			get { return Math.Min(DesiredSize.Height, DesiredSize.Width ) / 2; }
		}

		private double TickOffset
		{
			get { return Radius - RadiusWTickOffset; }
		}

		private double RadiusWTickOffset
		{
			get { return Radius * RadiusRatio; }
		}

		private Geometry GetTickLine(double angle, int size )
		{
			// The line runs size units inside and outside the circle along the ray. Y is
			// subtracted because screen y grows downward, so angles run counter-clockwise from the
			// right.
			Point startOfTick = new Point(Radius + (RadiusWTickOffset - size) * Math.Cos(angle), Radius - (RadiusWTickOffset - size) * Math.Sin(angle));
			Point endOfTick = new Point(Radius + (RadiusWTickOffset + size) * Math.Cos(angle), Radius - (RadiusWTickOffset + size) * Math.Sin(angle));

			return new LineGeometry(startOfTick, endOfTick);
		}

		private Geometry AxisCircleGeometry()
		{
			return new EllipseGeometry(new Rect(new Point(TickOffset, TickOffset),
												  new Size(2 * RadiusWTickOffset, 2 * RadiusWTickOffset)));
		}

		private Point GetTickMarkPositionByAngle( double angle, Size tickSize )
		{
			//center points
			double x = Radius - tickSize.Width / 2;
			// The starting x and y centre the element on the circle's centre.
			double y = Radius - tickSize.Height / 2;
			const double tickOffset = 3;
			// Pushes the element outside the circle by a 3-unit gap plus its full width or height;
			// e.g. at angle 0 with width 20, x = Radius − 10 + RadiusWTickOffset + 23.
			x += ( RadiusWTickOffset + tickOffset  + tickSize.Width ) * Math.Cos(angle);
			y -= ( RadiusWTickOffset + tickOffset + tickSize.Height) * Math.Sin(angle);

			return new Point(x, y);
		}

		private Point GetTickMarkPositionByIndex( int index, Size tickSize )
		{
			double angle = TickMarksValues[ index ] / 180 * Math.PI;
			return GetTickMarkPositionByAngle( angle, tickSize );
		}

		private void DrawNumbers(DrawingContext drawingContext, Brush stroke  )
		{
			// Stops before the last tick as in GetTickmarksGeometry. Index 1 is left to the
			// arranged second label, and the first label is nudged right by a fifth of TickOffset.
			for (var i = 0; i < TickMarks - 1; i++)
			{
				//skip the drawing of the second tick
				if (i == 1)
					continue;

				FormattedText txt = GetTickValueTextByTickNumber( i , stroke);
				Point pos = GetTickMarkPositionByIndex( i, new Size( txt.Width, txt.Height ) );
				if( i == 0 )
					pos.X += 0.2 * TickOffset;
				drawingContext.DrawText(txt, pos);
			}
		}
		#endregion // Axis Drawing

		#region LinearizedChartPart

		#region Position of axis
		public override Positions Position
		{
			get { return Positions.Origin;  }
			// ReSharper disable once ValueParameterNotUsed
			set { /* Doesn't make sense for angular axis */  }
		}
		#endregion Position of axis

		protected override bool ShouldArrangeConvertedEquationsHorizontally()
		{
			return true;
		}
		#region LinearizedChartPart
		public override bool IsDiscrete
		{
			get { return false; }
			// ReSharper disable once ValueParameterNotUsed
			set { DevAssert( !value ); }
		}

		#region helpers
		public override Point2ScreenHelper Helper
		{
			// A new helper is built on each access, capturing the radial axis's current linearized
			// range.
			get { return new Point2ScreenHelperImpl( this ); }
		}

		public class Point2ScreenHelperImpl : Point2ScreenHelper
		{
			public Point2ScreenHelperImpl( PlotGraphAngularAxis axisView ) : base( axisView )
		    {
		        _start = axisView.OtherAxis.LinearizedStart;
		        _end = axisView.OtherAxis.LinearizedEnd;
		        _axisLenght = _end - _start;
		    }

			public override double  Point2Screen(double offset)
			{
				// Maps an offset proportionally between the first and last tick positions; e.g.
				// offset 5 on a 0 to 10 range lands halfway between them.
				return ((offset / _axisLenght) * (_lastTickPositoin - _firstTickPostion)) + _firstTickPostion;
			}
			internal override bool Contains( double coordinate )
			{
				// Every coordinate counts as inside.
				return true;
			}
		}
		#endregion //helpers
		public override Pair<double, double> ClipBounds
		{
			get { 
				// OtherAxis must be a PlotGraphRadialAxis; its clip bounds are reused unchanged.
				PlotGraphRadialAxis rAxisView = OtherAxis as PlotGraphRadialAxis;
				return rAxisView.ClipBounds;
			}
		}

		/// <summary>
		/// The axis spans the x coordinates of the radial axis's first and last tick positions.
		/// </summary>
		protected override double GetAxisStartPosition()
		{
			// ReSharper disable once PossibleNullReferenceException
			return (OtherAxis as PlotGraphRadialAxis).GetTickMarkPositionByIndex(0, 0, 0).X;
		}

		protected override double GetAxisEndPosition()
		{
			// ReSharper disable once PossibleNullReferenceException
			return (OtherAxis as PlotGraphRadialAxis).GetTickMarkPositionByIndex( OtherAxis.TickMarks - 1, 0, 0 ).X;
		}

		/// <summary>
		/// The effective range is the radial axis's start and end, not this axis's angles.
		/// </summary>
		public double GetAxisEffectiveStart()
		{
			// ReSharper disable once PossibleNullReferenceException
			return (OtherAxis as PlotGraphRadialAxis).Start;
		}

		public double GetAxisEffectiveEnd()
		{
			// ReSharper disable once PossibleNullReferenceException
			return (OtherAxis as PlotGraphRadialAxis).End;
		}


		// No ticks to do invalidate on
		protected override void TickMarksChanged(){ }

		protected override void HandleOrientationChanged(){}

		protected override void PositionTickMarkChanged(int number){}
		#endregion // LinearizedChartPart
		#endregion // LinearizedChartPart

		#region Mouse Manipulation
		/// <summary>
		/// The origin, position and value-movement members below do nothing.
		/// </summary>
		public override void UpdateAxisOriginPositions()
		{}

		protected override void MouseMoveDraw( DrawingContext context ) {}

		#endregion Mouse Manipulation
		#region Public Methods
		public override void MoveToValue(double value)
		{ }
		public override void MoveByValue(double value)
		{}

		/// <summary>
		/// Reports success without changing index.
		/// </summary>
		public override bool FindClosestTickValueToZero( ref int index )
		{
			return true;
		}

		protected override void ApplyTickNumber( int value, bool b )
		{
			// We don't do anything special with Axis
		}
		#endregion Public Methods
	}
}
