/*
 * Draws a filled pie wedge inside the shape's bounds, starting at 12 o'clock, whose size follows
 * BusyClockAngle. From 0 up to 360 the wedge grows clockwise. From 360 upward it is drawn
 * counterclockwise from 12 o'clock to the same hand position, so the filled part shrinks during a
 * second turn.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Valbeza.Controls.Core
{
    public class BusyClock : Shape
    {
        public static readonly DependencyProperty BusyClockAngleProperty =
        DependencyProperty.Register(
            "BusyClockAngle",
            typeof(double),
            typeof(BusyClock),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender)
        );

        public double BusyClockAngle
        {
            get => (double)GetValue(BusyClockAngleProperty);
            set => SetValue(BusyClockAngleProperty, value);
        }

        protected override Geometry DefiningGeometry
        {
            get
            {
                if (this.Visibility != Visibility.Visible)
                {
                    return Geometry.Empty;
                }

                // Example: an angle of 450 gives 90 with a counterclockwise sweep, so the arc runs
                // from 12 o'clock back round to 3 o'clock, a three-quarter wedge.
                bool isClockwise = this.BusyClockAngle < 360.0;
                double busyClockAngle = isClockwise ? this.BusyClockAngle : this.BusyClockAngle - 360.0;

                var pathFigure = new PathFigure();

                double xRadius = ActualWidth / 2;
                double yRadius = ActualHeight / 2;
                pathFigure.StartPoint = new Point(xRadius, yRadius);
                pathFigure.IsClosed = true;
                pathFigure.IsFilled = true;

                pathFigure.Segments.Add(new LineSegment(pathFigure.StartPoint - new Vector(0, yRadius), true));
                // The end point is the hand position on the ellipse, measured clockwise from 12
                // o'clock with y pointing down. For 90 it is the centre plus (xRadius, 0), the 3
                // o'clock point.
                pathFigure.Segments.Add(new ArcSegment(pathFigure.StartPoint + new Vector(xRadius * Math.Sin(2.0 * Math.PI * busyClockAngle / 360.0), -yRadius * Math.Cos(2.0 * Math.PI * busyClockAngle / 360.0)),
                    new Size(xRadius, yRadius), busyClockAngle, isClockwise ? (busyClockAngle > 180.0) : (busyClockAngle < 180.0), isClockwise ? SweepDirection.Clockwise : SweepDirection.Counterclockwise, true));
                pathFigure.Segments.Add(new LineSegment(pathFigure.StartPoint, true));

                var pathGeometry = new PathGeometry();
                pathGeometry.Figures.Add(pathFigure);
                pathGeometry.Freeze();

                return pathGeometry;
            }
        }
    }
}
