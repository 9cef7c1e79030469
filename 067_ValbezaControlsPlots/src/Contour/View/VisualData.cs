using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using Valbeza.Controls.Plots.Contour.View;
using Valbeza.Controls.Plots.Presenter;
using Valbeza.Controls.Plots.ViewModel;
using static Valbeza.DebugTools;

using Size = System.Windows.Size;
namespace Valbeza.Controls.Plots.Contour.View
{
    /// <summary>
    /// Store a chart line's visual data
    /// </summary>
    public class VisualData : DependencyObject, Valbeza.Controls.Core.AttachedBehavior.IOneTimePropertyOwner
    {
        private static readonly Type TypeOfThis = typeof(VisualData);

        #region GeometryData

        public PathGeometry GeometryData
        {
            get { return (PathGeometry)GetValue(GeometryDataProperty); }
            set { SetValue(GeometryDataProperty, value); }
        }

        private static readonly DependencyProperty GeometryDataProperty;
        #endregion

        static VisualData()
        {
            GeometryDataProperty = DependencyProperty.Register("GeometryData", 
                                                               typeof(PathGeometry),
                                                               TypeOfThis);

            LabelProperty = DependencyProperty.Register("Label", typeof(string), TypeOfThis);
            LabelPositionProperty = DependencyProperty.Register("LabelPosition", typeof(System.Windows.Point), TypeOfThis);
            LabelFormatterProperty = DependencyProperty.Register("LabelFormatter", typeof(TickmarkFormatter), TypeOfThis,
                                                                 new PropertyMetadata(LabelFormatterChanged));

            LabelVisibilityProperty = DependencyProperty.Register("LabelVisibility", typeof(Visibility), TypeOfThis);

            //I deliberately decide to reference instance of style types.
            //Having own dependency properties potentially duplicates whole structure of Shape class and brings significant code bloat.
            //But possibly any of style types might be unique and not referenced by anything else. On average ownership almost doesn't grow memory consumption.
#pragma warning disable WPF0041
            StrokeProperty = Shape.StrokeProperty.AddOwner(TypeOfThis);
            StrokeThicknessProperty = Shape.StrokeThicknessProperty.AddOwner(TypeOfThis);
            DashStyleProperty = Pen.DashStyleProperty.AddOwner(TypeOfThis);
            FillProperty = Shape.FillProperty.AddOwner(TypeOfThis);
#pragma warning restore WPF0041
        }

        #region Line's style
        public static readonly DependencyProperty StrokeProperty;
        public static readonly DependencyProperty StrokeThicknessProperty;
        public static readonly DependencyProperty DashStyleProperty;
        public static readonly DependencyProperty FillProperty;

        /// <summary>
        /// Brush with which the shape's outline is painted.
        /// </summary>        
        public Brush Stroke
        {
            get { return (Brush)GetValue(StrokeProperty); }
            set { SetValue(StrokeProperty, value); }
        }

        /// <summary>
        /// The width of the Shape's painted outline.
        /// </summary>
        [System.ComponentModel.TypeConverterAttribute(typeof(LengthConverter))]
        public double StrokeThickness
        {
            get { return (double)GetValue(StrokeThicknessProperty); }
            set { SetValue(StrokeThicknessProperty, value); }
        }

        /// <summary>
        /// A collection of lengths defining the spaces and dashes used in the Pen
        /// </summary>
        public DashStyle DashStyle
        {
            get { return (DashStyle)GetValue(DashStyleProperty); }
            set { SetValue(DashStyleProperty, value); }
        }

        /// <summary>
        /// The Brush that specifies how to fill the shape's interior.
        /// </summary>
        public Brush Fill
        {
            get { return (Brush)GetValue(FillProperty); }
            set { SetValue(FillProperty, value); }
        }
        #endregion
        #region Line's label

        public string Label
        {
            get { return (string)GetValue(LabelProperty); }
            set { SetValue(LabelProperty, value); }
        }

        private void UpdateLabel()
        {
            // Without a formatter, Label keeps its previous value. A later formatter change calls
            // this again, so the stored value gets formatted once a formatter arrives.
            if (LabelFormatter != null)
            {
                Label = LabelFormatter.FormatReal(_labelValue);
            }
        }

        public static readonly DependencyProperty LabelProperty;

        public Point LabelPosition
        {
            get { return (Point)GetValue(LabelPositionProperty); }
            set { SetValue(LabelPositionProperty, value); }
        }

        public double LabelValue
        {
            get => _labelValue;
            set
            {
                // The value is stored before formatting because UpdateLabel reads the field.
                _labelValue = value;
                UpdateLabel();
            }
        }
        #region Dependency Property

        public static readonly DependencyProperty LabelPositionProperty;
        #endregion

        private double _labelValue;

        private static void LabelFormatterChanged(DependencyObject d,
                                           DependencyPropertyChangedEventArgs e)
        {
            var self = d as VisualData;
            DevAssert(self != null);
            self.UpdateLabel();
        }

        public TickmarkFormatter LabelFormatter
        {
            get { return (TickmarkFormatter)GetValue(LabelFormatterProperty); }
            set { SetValue(LabelFormatterProperty, value); }
        }

        public Visibility LabelVisibility
        {
            get { return (Visibility)GetValue(LabelVisibilityProperty); }
            set { SetValue(LabelVisibilityProperty, value); }
        }

        public static readonly DependencyProperty LabelFormatterProperty;

        public static readonly DependencyProperty LabelVisibilityProperty;
        #endregion

        private IValueToScreen VerticalValueToScreen { get; set; }
        private IValueToScreen HorizontalValueToScreen { get; set; }

        public VisualData(Point[] points, IValueToScreen horizontalTransformer, IValueToScreen verticalTransformer)
        {
            // CreateGeometry reads PointsData.Length without a null check, so points must not be
            // null.
            DevAssert(points != null);
            PointsData = points;
            // Both transformers must be assigned before CreateGeometry, which maps every point
            // through them.
            VerticalValueToScreen = verticalTransformer;
            HorizontalValueToScreen = horizontalTransformer;
            CreateGeometry();
        }

        public Point[] PointsData { get; private set; }

        internal void CreateGeometry()
        {
            // Each call replaces GeometryData with a new geometry. With no points it stays empty,
            // and a single point gives a figure with no segments.
            GeometryData = new PathGeometry();
            if (PointsData.Length > 0)
            {
                //They are used to prevent drawing of outer contour border
                var segments = new PathSegmentCollection();

                // The first point's borders are kept to decide later whether the figure closes
                // back to it.
                Borders borders0 = ComputeBorderBelongingStatusForPoint(PointsData[0]);
                Borders previousBorders = borders0;
                for (int i = 1; i < PointsData.Length; i++)
                {
                    Borders currentBorders = ComputeBorderBelongingStatusForPoint(PointsData[i]);
                    // Every segment is added even when unstroked, so the figure keeps its shape.
                    // For example, a corner point (Left|Bottom) followed by a point on the left
                    // edge (Left) shares Left and is not drawn. The same corner followed by a
                    // top-edge point (Top) shares nothing and is drawn.
                    LineSegment lineSegment = new LineSegment
                    {
                        Point = TransformPoint(PointsData[i]),
                        IsStroked = !AreOnSameBorder(previousBorders, currentBorders)
                    };
                    segments.Add(lineSegment);
                    // This must be updated after the segment is built, because the next segment
                    // compares against this point.
                    previousBorders = currentBorders;
                }
                PathFigure pathFigure = new PathFigure(TransformPoint(PointsData[0]), 
                                                        segments,
                                                         //The last point of the closed figure can overlap with its first point.
                                                         //But if the figure was not closed then start and end points will not overlap 
                                                         //and there will be redundant line on the border between these points.
                                                        closed: !AreOnSameBorder(previousBorders, borders0));

                PathFigureCollection path = new PathFigureCollection(1);
                path.Add(pathFigure);
                GeometryData.Figures = path;
            }
        }

        /// <summary>
        /// The method computes a border belonging status of the point. It can belong to neiter border at all. 
        /// Or it could be laying on several borders. A bound corner point for example.
        /// </summary>
        /// <param name="point">The point to be analysed</param>
        /// <returns>Point's belonging to borders</returns>
        private Borders ComputeBorderBelongingStatusForPoint(Point point)
        {
            // Horizontal Start maps to Left and End to Right. Vertical Start maps to Bottom and
            // End to Top. A point at both edges gets two flags, such as Left|Top at a corner.
            Borders result = Borders.None;
            EdgeBelongingStatus belongingStatus = HorizontalValueToScreen.GetEdgeBelongingStatusForCoordinate(point.X);
            if (belongingStatus == EdgeBelongingStatus.Start)
            {
                result |= Borders.Left;
            }
            else if (belongingStatus == EdgeBelongingStatus.End)
            {
                result |= Borders.Right;
            }
            belongingStatus = VerticalValueToScreen.GetEdgeBelongingStatusForCoordinate(point.Y);
            if (belongingStatus == EdgeBelongingStatus.Start)
            {
                result |= Borders.Bottom;
            }
            else if (belongingStatus == EdgeBelongingStatus.End)
            {
                result |= Borders.Top;
            }

            return result;
        }

        private static bool AreOnSameBorder(Borders border1, Borders border2)
        {
            // Points count as being on the same border only when their flags share a bit. None
            // shares no bit even with None, so a segment touching an interior point is always
            // stroked.
            return (border1 & border2) != Borders.None;
        }

        private Point TransformPoint(Point point)
        {
            if (HorizontalValueToScreen == null || VerticalValueToScreen == null)
            {
                // Without both transformers, every point lands at the screen origin.
                DevAssert(false);
                return new Point(0, 0);
            }
            return new Point(HorizontalValueToScreen.ValueToScreen(point.X),
                             VerticalValueToScreen.ValueToScreen(point.Y));
        }

        internal Size GetLabelSize()
        {
            // The label is measured at a fixed 8-unit font, in the current culture, left to right.
            // A null Label measures as empty text.
            const double FontSize = 8d;
            Typeface typeface = new Typeface("Mathcad UniMath Prime");
            FormattedText formattedText = new FormattedText(Label ?? string.Empty, System.Globalization.CultureInfo.CurrentCulture, System.Windows.FlowDirection.LeftToRight,
                 typeface, FontSize, System.Windows.Media.Brushes.Black);
            return new Size(formattedText.Width, formattedText.Height);
        }
    }
}
