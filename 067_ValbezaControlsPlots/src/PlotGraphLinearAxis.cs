/*
 * Positions a plot axis against a perpendicular partner axis (OtherAxis) by moving a GridSplitter
 * between two columns or rows of the parent Grid, so that the axis crosses the partner at one of
 * the partner's tick marks. The crossing point is held as PositionTickMark, a tick number on the
 * partner from -1 (before the first tick) to TickMarks (past the last). Setting the Position
 * dependency property calls CalcPositionTickMark, which picks that tick, calls MoveRowOrCol to
 * resize the two neighbouring columns or rows, and updates the arrowheads. Dragging the splitter
 * works the other way: the new size is turned back into the nearest tick and applied with
 * ApplyTickNumber. Changes to this axis's start, end, tick count or discreteness raise
 * CalcPositionTickMarkNeeded, which the partner subscribes to in SetOtherAxis so it can recompute
 * where it crosses. FixateSize pins the two columns or rows to pixel sizes, and tick moves are
 * ignored until ReleaseAutoReSize turns them back into star sizes.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Input;
using Valbeza.Controls.Plots.Model;
using Valbeza.Controls.Plots.Presenter;
using Valbeza.Controls.Plots.PlotCommands;

namespace Valbeza.Controls.Plots
{
    /// <summary>
    /// An axis drawn on the graph
    /// </summary>
    internal class PlotGraphLinearAxis : PlotGraphLinearAxisBase
    {
        /// <summary>
        /// Both tick count and magnitude threshold come from the X-axis XY-plot definition whatever
        /// the orientation, and orientation handling runs once before the title is assigned.
        /// </summary>
        public PlotGraphLinearAxis(EquationList equationList, PlotTitle axisTitle = null)
            : base(equationList, AxisModelDefinitionCollection.Instance[AxesType.X, PlotType.XY].TickMarksDefault,
            AxisModelDefinitionCollection.Instance[AxesType.X, PlotType.XY].DefaultTickMagnitudeThreashold)
        {
            HandleOrientationChanged();
            AxisTitle = axisTitle;
        }
        //------------------------------------------------------------------
        public PlotGraphLinearAxis()
            : this(null, null)
        { }

        #region Marker
        #region Columns And Rows Splitter
        #region index of the splitter
        /// <summary>
        /// Indices of the columns (vertical axis) or rows (horizontal axis) on each side of the
        /// splitter; the size of index 1 is the distance from the grid's leading edge to the
        /// splitter, and that distance is used as Offset.
        /// </summary>
        private int ColOrRowIndex1 { get; set; }
        private int ColOrRowIndex2 { get; set; }
        #endregion
        #region Splitter

        private GridSplitter _splitter = null;

        /// <summary>
        /// Handlers are removed from the old splitter before the new one is attached, so a replaced
        /// splitter no longer drives this axis; setting the same instance again returns early so
        /// handlers are never added twice. On attach, the neighbour indices are computed first,
        /// because FixateSizeOfRowsInner writes to them and applies any size saved before a
        /// splitter existed.
        /// </summary>
        public override GridSplitter Splitter
        {
            get { return _splitter; }
            set
            {
                if (_splitter == value)
                {
                    return;
                }
                if (_splitter != null)
                {
                    _splitter.DragCompleted -= new System.Windows.Controls.Primitives.DragCompletedEventHandler(Splitter_DragCompleted);
                    _splitter.DragDelta -= new System.Windows.Controls.Primitives.DragDeltaEventHandler(Splitter_DragDelta);
                }
                _splitter = value;
                if (value != null)
                {
                    _splitter.DragCompleted += new System.Windows.Controls.Primitives.DragCompletedEventHandler(Splitter_DragCompleted);
                    _splitter.DragDelta += new System.Windows.Controls.Primitives.DragDeltaEventHandler(Splitter_DragDelta);
                    InitializeColOrRowIndexProperties();
                    FixateSizeOfRowsInner();
                }
            }
        }

        /// <summary>
        /// A splitter aligned to the start of its cell separates that cell from the one before it:
        /// for example, column 2 aligned Left gives indices 1 and 2, and aligned Right gives 2 and
        /// 3. Any other alignment, such as Stretch or Center, leaves the indices unchanged.
        /// </summary>
        private void InitializeColOrRowIndexProperties()
        {
            if (Orientation == Orientation.Vertical)
            {
                int colNumber = (int)Splitter.GetValue(Grid.ColumnProperty);
                if (Splitter.HorizontalAlignment == HorizontalAlignment.Left)
                {
                    ColOrRowIndex1 = colNumber - 1;
                    ColOrRowIndex2 = colNumber;
                }
                else if (Splitter.HorizontalAlignment == HorizontalAlignment.Right)
                {
                    ColOrRowIndex1 = colNumber;
                    ColOrRowIndex2 = colNumber + 1;
                }
            }
            else
            {
                int rowNumber = (int)Splitter.GetValue(Grid.RowProperty);
                if (Splitter.VerticalAlignment == VerticalAlignment.Top)
                {
                    ColOrRowIndex1 = rowNumber - 1;
                    ColOrRowIndex2 = rowNumber;
                }
                else if (Splitter.VerticalAlignment == VerticalAlignment.Bottom)
                {
                    ColOrRowIndex1 = rowNumber;
                    ColOrRowIndex2 = rowNumber + 1;
                }
            }
        }

        /// <summary>
        /// At the end of a drag, the size of the first neighbour is turned into the nearest tick on
        /// the partner and applied. This snaps the splitter, because ApplyTickNumber either runs
        /// the tick command or re-snaps with MoveRowOrCol.
        /// </summary>
        private void Splitter_DragCompleted(Object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            Grid grid = (Grid)Splitter.Parent;
            int tickNumber;
            if (Orientation == Orientation.Vertical)
            {
                double width = grid.ColumnDefinitions[ColOrRowIndex1].ActualWidth;
                tickNumber = OtherLinearAxis.OffsetToTickNumber(width);
            }
            else
            {
                double height = grid.RowDefinitions[ColOrRowIndex1].ActualHeight;
                tickNumber = OtherLinearAxis.OffsetToTickNumber(height);
            }
            ApplyTickNumber(tickNumber, false);
        }

        /// <summary>
        /// Does nothing while the size is frozen or when there is no splitter in a grid. The two
        /// neighbours' combined size is split at the tick's pixel position into star sizes, so the
        /// proportion holds when the grid is later resized: for example, widths 300 and 100 with
        /// the tick at 250 become 250* and 150*. If both parts are zero, which can only happen when
        /// the total is zero, the definitions are left untouched.
        /// </summary>
        internal void MoveRowOrCol(int tickNumber)
        {
            if (SizeFrozen)
            {
                return;
            }
            if (Splitter == null)
            {
                return;
            }

            if (Splitter.Parent == null)
            {
                return;
            }

            Grid grid = (Grid)Splitter.Parent;
            if (Orientation == Orientation.Vertical)
            {
                double oldWidth1 = grid.ColumnDefinitions[ColOrRowIndex1].ActualWidth;
                double oldWidth2 = grid.ColumnDefinitions[ColOrRowIndex2].ActualWidth;
                // The assignment inside the expression also records the tick's pixel position as
                // this axis's Offset.
                double snapOffset = (Offset = OtherLinearAxis.GetTickPositionByTickNumber(tickNumber));
                double index2SnapOffset = oldWidth1 + oldWidth2 - snapOffset;
                AdjustSnap(ref snapOffset, ref index2SnapOffset, oldWidth1 + oldWidth2);
                if (snapOffset > 0 || index2SnapOffset > 0)
                {
                    grid.ColumnDefinitions[ColOrRowIndex1].Width = new GridLength(snapOffset, GridUnitType.Star);
                    grid.ColumnDefinitions[ColOrRowIndex2].Width = new GridLength(index2SnapOffset, GridUnitType.Star);
                }
            }
            else//moving a row
            {
                double oldHeight1 = grid.RowDefinitions[ColOrRowIndex1].ActualHeight;
                double oldHeight2 = grid.RowDefinitions[ColOrRowIndex2].ActualHeight;
                double snapOffset = (Offset = OtherLinearAxis.GetTickPositionByTickNumber(tickNumber));
                double index2SnapOffset = oldHeight1 + oldHeight2 - snapOffset;
                AdjustSnap(ref snapOffset, ref index2SnapOffset, oldHeight1 + oldHeight2);
                if (snapOffset > 0 || index2SnapOffset > 0)
                {
                    grid.RowDefinitions[ColOrRowIndex1].Height = new GridLength(snapOffset, GridUnitType.Star);
                    grid.RowDefinitions[ColOrRowIndex2].Height = new GridLength(index2SnapOffset, GridUnitType.Star);
                }
            }
        }

        /// <summary>
        /// Returns the current pixel size of a column or a row, depending on orientation; it is
        /// used by the debug check in PositionValue.
        /// </summary>
        private double GetGridSplitPosition(int index)
        {
            Grid grid = (Grid)Splitter.Parent;
            return Orientation == Orientation.Vertical ? grid.ColumnDefinitions[index].ActualWidth : grid.RowDefinitions[index].ActualHeight;
        }

        /// <summary>
        /// Clamps the split so neither side is negative and the two still add up to the total: with
        /// a total of 400, a snap of -20 becomes 0 and 400, and a snap of 450 (remainder -50)
        /// becomes 400 and 0.
        /// </summary>
        private static void AdjustSnap(ref double snapOffset, ref double index2SnapOffset, double totalWidthOrHeight)
        {
            if (snapOffset < 0)
            {
                snapOffset = 0;
                index2SnapOffset = totalWidthOrHeight;
            }
            else
            {
                if (index2SnapOffset < 0)
                {
                    snapOffset = totalWidthOrHeight;
                    index2SnapOffset = 0;
                }
            }
        }

        /// <summary>
        /// Keeps Offset in step with the splitter while it moves, and repaints the adorner so its
        /// tick readout follows the drag.
        /// </summary>
        void Splitter_DragDelta(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {
            UpdateOffset();
            if (MouseMoveAdorner != null)
            {
                MouseMoveAdorner.InvalidateVisual();
            }
        }

        private void UpdateOffset()
        {
            Grid grid = (Grid)Splitter.Parent;
            Offset = Orientation == Orientation.Vertical ? grid.ColumnDefinitions[ColOrRowIndex1].ActualWidth : grid.RowDefinitions[ColOrRowIndex1].ActualHeight;
        }

        /// <summary>
        /// Subscribed only while the partner is a linear axis. Returns when neither dimension
        /// changed according to DoubleComparer. Otherwise the partner's Offset is re-read from its
        /// grid and, unless its splitter is being dragged, the partner is re-snapped to its stored
        /// tick, because a stored tick number maps to new pixel offsets after a resize.
        /// </summary>
        private void PlotGraphAxis_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (Splitter == null)
            {
                return;
            }
            if (DoubleComparer.DefaultDoubleComparer.Compare(e.NewSize.Height, e.PreviousSize.Height) == 0)
            {
                if (DoubleComparer.DefaultDoubleComparer.Compare(e.NewSize.Width, e.PreviousSize.Width) == 0)
                {
                    return;
                }
            }
            OtherLinearAxis.UpdateOffset();
            if (!OtherLinearAxis._splitter.IsDragging)
            {
                OtherLinearAxis.MoveRowOrCol(OtherLinearAxis.PositionTickMark);
            }
        }

        #endregion
        #endregion

        protected override bool ShouldArrangeConvertedEquationsHorizontally()
        {
            return Orientation == Orientation.Horizontal;
        }
        #region Axis Position

        /// <summary>
        /// An axis with a tick-mark pattern only resolves offsets to its two ends (see
        /// OffsetToTickNumber), and a partner in Origin or TickNumberLock position is placed at
        /// tick -1 on it.
        /// </summary>
        private bool IsEffectAxis => TickmarksPattern != null;

        private PlotGraphLinearAxis OtherLinearAxis => OtherAxis as PlotGraphLinearAxis;

        /// <summary>
        /// The old partner is read through OtherLinearAxis before base.SetOtherAxis stores the new
        /// one, so the base call must stay last or the old subscriptions would never be removed. A
        /// partner that is not a linear axis gets no subscriptions.
        /// </summary>
        protected override void SetOtherAxis(PlotGraphAxis value)
        {
            if (OtherLinearAxis != null)
            {
                OtherLinearAxis.CalcPositionTickMarkNeeded -= CalcPositionTickMark;
                SizeChanged -= PlotGraphAxis_SizeChanged;
            }
            var otherAxis = value as PlotGraphLinearAxis;
            if (otherAxis != null)
            {
                otherAxis.CalcPositionTickMarkNeeded += CalcPositionTickMark;
                SizeChanged += PlotGraphAxis_SizeChanged;
            }
            base.SetOtherAxis(value);
        }

        /// <summary>
        /// Raised with the partner's current Position whenever this axis's range, discreteness or
        /// tick count changes; the handler is the partner's CalcPositionTickMark, which recomputes
        /// where the partner crosses this axis.
        /// </summary>
        public event System.Action<Positions> CalcPositionTickMarkNeeded;

        protected override void HandleStartChanged()
        {
            base.HandleStartChanged();
            CalcOriginPositioning();
        }

        protected override void HandleEndChanged()
        {
            base.HandleEndChanged();
            CalcOriginPositioning();
        }

        /// <summary>
        /// A new tick first derives the matching Position and then moves the splitter to that tick.
        /// </summary>
        protected override void PositionTickMarkChanged(int tickNumber)
        {
            if (OtherLinearAxis == null)
            {
                return;
            }

            CalcNewPosition(tickNumber);
            MoveRowOrCol(tickNumber);
        }

        /// <summary>
        /// Origin wins when origin positioning is on and the partner's range contains zero.
        /// Otherwise tick -1 maps to Bottom or Left, a tick at or beyond the partner's TickMarks
        /// maps to Top or Right, and any tick in between maps to TickNumberLock. For example, on a
        /// horizontal axis whose partner has 5 ticks, tick 5 gives Top and tick 2 gives
        /// TickNumberLock.
        /// </summary>
        private void CalcNewPosition(int tickNumber)
        {
            Positions newPosition = Positions.TickNumberLock;
            if (HasOriginPositioning && OtherLinearAxis.HasZeroInRange())
            {
                newPosition = Positions.Origin;
            }
            else if (Orientation == Orientation.Horizontal)
            {
                if (tickNumber < 0)
                {
                    newPosition = Positions.Bottom;
                }
                else if (tickNumber >= OtherLinearAxis.TickMarks)
                {
                    newPosition = Positions.Top;
                }
            }
            else
            {
                if (tickNumber < 0)
                {
                    newPosition = Positions.Left;
                }
                else if (tickNumber >= OtherLinearAxis.TickMarks)
                {
                    newPosition = Positions.Right;
                }
            }
            Position = newPosition;
            FireChanged();
        }

        /// <summary>
        /// Dependency property change callback, which WPF only invokes when the new value differs
        /// from the old one.
        /// </summary>
        static void PositionPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PlotGraphLinearAxis linearAxis = d as PlotGraphLinearAxis;
            if (linearAxis != null)
            {
                linearAxis.CalcPositionTickMark((Positions)e.NewValue);
            }
        }
        #region Position property

        private static readonly Type _typeOfThis = typeof(PlotGraphLinearAxis);

        /// <summary>
        /// Defaults to Origin, and marks arrange and render as affected so the layout refreshes
        /// when the position changes.
        /// </summary>
        public static readonly DependencyProperty PositionProperty = DependencyProperty.Register("Position", typeof(Positions), _typeOfThis,
            new FrameworkPropertyMetadata(Positions.Origin, FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender, PositionPropertyChanged));

        public override Positions Position
        {
            get
            {
                return (Positions)GetValue(PositionProperty);
            }

            set
            {
                // Writes go through Dispatch, while reads come straight from the dependency
                // property.
                Dispatch(() => SetValue(PositionProperty, value));
            }
        }

        #endregion Position property

        /// <summary>
        /// With origin positioning, the tick comes from the partner's FindClosestTickValueToZero,
        /// so it falls to an edge when zero is outside the partner's range. Otherwise edge
        /// positions map to -1 or to the partner's TickMarks, one past its last index. Origin and
        /// TickNumberLock keep the current tick, unless the partner is an effect axis, in which
        /// case the tick becomes -1. The splitter is then moved, listeners are notified and the
        /// arrowheads are updated, in that order.
        /// </summary>
        void CalcPositionTickMark(Positions newPosition)
        {
            if (OtherLinearAxis == null)
            {
                return;
            }
            if (HasOriginPositioning)
            {
                int pos = 0;
                OtherLinearAxis.FindClosestTickValueToZero(ref pos);
                PositionTickMark = pos;

            }
            else
            {
                switch (newPosition)
                {
                    case Positions.Bottom:
                    case Positions.Left:
                        PositionTickMark = -1;
                        break;
                    case Positions.Top:
                    case Positions.Right:
                        PositionTickMark = OtherLinearAxis.TickMarks;
                        break;
                    case Positions.Origin:
                    case Positions.TickNumberLock:
                        if (OtherLinearAxis.IsEffectAxis)
                        {
                            PositionTickMark = -1;
                        }
                        break;
                }
            }
            MoveRowOrCol(PositionTickMark);
            FireChanged();
            SetupAxisArrowHeadsDisplay();
        }

        /// <summary>
        /// The horizontal axis's arrowhead is hidden while the vertical axis sits at Right, and the
        /// vertical axis's arrowhead is hidden while the horizontal axis sits at Top, whichever of
        /// the two axes runs this method.
        /// </summary>
        private void SetupAxisArrowHeadsDisplay()
        {
            if (Orientation == Orientation.Vertical)
            {
                bool right = Position != Positions.Right;
                bool top = OtherLinearAxis == null || OtherLinearAxis.Position != Positions.Top;
                if (OtherLinearAxis != null)
                {
                    OtherLinearAxis.ShowArrowHead = right;
                }
                ShowArrowHead = top;
            }
            else
            {
                var right = OtherLinearAxis == null || OtherLinearAxis.Position != Positions.Right;
                var top = Position != Positions.Top;
                ShowArrowHead = right;
                if (OtherLinearAxis != null)
                {
                    OtherLinearAxis.ShowArrowHead = top;
                }
            }
        }
        /// <summary>
        /// Passes the partner's own Position, so the subscribed partner recomputes its tick for the
        /// position it already has.
        /// </summary>
        private void CalcOriginPositioning()
        {
            if (OtherLinearAxis != null)
            {
                FireCalcPositionTickMarkNeeded(OtherLinearAxis.Position);
            }
        }
        private void FireCalcPositionTickMarkNeeded(Positions newPosition)
        {
            if (CalcPositionTickMarkNeeded != null)
            {
                CalcPositionTickMarkNeeded(newPosition);
            }
        }
        /// <summary>
        /// A discrete axis also reports no zero tick (FindClosestTickValueToZero returns -1 and
        /// false), so the partner's origin positioning is recomputed here.
        /// </summary>
        protected override void HandleDiscreteChanged()
        {
            ScaleEdgeEvenly = IsDiscrete;
            CalcOriginPositioning();
        }
        public override void UpdateAxisOriginPositions()
        {
            CalcOriginPositioning();
        }
        /// <summary>
        /// The partner's tick may be at most TickMarks (one past the last tick). If fewer ticks
        /// leave it beyond that, for example tick 8 after this axis drops to 5 ticks, the partner
        /// is pushed to its far edge.
        /// </summary>
        protected override void TickMarksChanged()
        {
            if (OtherLinearAxis != null)
            {
                if (OtherLinearAxis.PositionTickMark > TickMarks)
                {
                    OtherLinearAxis.Position = OtherLinearAxis.Orientation == Orientation.Vertical ? Positions.Right : Positions.Top;
                }
            }
            CalcOriginPositioning();
        }

        #endregion Axis position


        #region Markers Adorner
        /// <summary>
        /// Set only between mouse enter and mouse leave on this axis.
        /// </summary>
        private MouseMoveRTDataAdorner MouseMoveAdorner { get; set; }

        /// <summary>
        /// Placed on the partner axis, and it renders through the adorned axis's MouseMoveDraw. It
        /// is not hit-test visible, so it never takes mouse input from the axes.
        /// </summary>
        public class MouseMoveRTDataAdorner : Adorner
        {
            private PlotGraphLinearAxis Axis => AdornedElement as PlotGraphLinearAxis;

            public MouseMoveRTDataAdorner(UIElement axis)
                : base(axis)
            {
                IsHitTestVisible = false;
            }

            protected override void OnRender(DrawingContext drawingContext)
            {
                Axis.MouseMoveDraw(drawingContext);
            }
        }
        #endregion

        #region Helpers

        LineGeometry GetTickLineByTickNumber(int totalTickNumber)
        {
            return GetTickLine(GetTickPositionByTickNumber(totalTickNumber), 2);
        }
        /// <summary>
        /// The found index is discarded, so the result is the same as FindClosestTickValueToZero:
        /// false for discrete axes and true when there are no tick values.
        /// </summary>
        private bool HasZeroInRange()
        {
            int tickNumber = 0; // Not relevant
            return FindClosestTickValueToZero(ref tickNumber);
        }

        /// <summary>
        /// Expects tick values in ascending order, with zero between the first and last values. The
        /// smallest absolute value is looked up as a positive value first, so ties prefer the
        /// positive tick: for -2, -1, 1, 2 it returns index 2. For -0.5, 1.5 the lookup of 0.5
        /// fails and -0.5 gives index 0. When zero is not in range, the index is left unchanged.
        /// </summary>
        private bool HasZeroInRange(ref int index)
        {
            if (TickMarksValues[0] <= 0 && TickMarksValues[TickMarks - 1] >= 0)
            {
                double tickMarkValueMin = TickMarksValues.Min((tickMarkValue) => Math.Abs(tickMarkValue)); //values always positive here
                int closestIndex = TickMarksValues.ToList().IndexOf(tickMarkValueMin);
                if (closestIndex == -1)
                {
                    closestIndex = TickMarksValues.ToList().IndexOf(-tickMarkValueMin);
                }

                index = closestIndex;
                return true;
            }
            return false;
        }

        /// <summary>
        /// For a discrete axis the result is -1 and false. Without tick values the result is the
        /// middle tick and true, for example floor(5 / 2.0) = 2. When zero is out of range,
        /// all-positive values give -1 (before the first tick) and all-negative values give
        /// TickMarks (past the last), with false.
        /// </summary>
        public override bool FindClosestTickValueToZero(ref int index)
        {
            if (IsDiscrete)
            {
                index = -1;
                return false;
            }

            if (TickMarksValues != null)
            {
                if (HasZeroInRange(ref index))
                {
                    return true;
                }
                index = TickMarksValues[0] > 0 ? -1 : TickMarks;
                return false;
            }
            index = (int)Math.Floor(TickMarks / 2.0);
            return true;
        }
        #endregion

        public override int PositionValue
        {
            get
            {
                var value = base.PositionValue;
                // In debug builds, checks that the stored value agrees with the tick derived from
                // the current splitter position.
                DebugTools.DevAssert(value == OtherLinearAxis.OffsetToTickNumber(GetGridSplitPosition(ColOrRowIndex1)));
                return value;
            }
            set
            {
                base.PositionValue = value;
            }
        }

        #region Drawing logic

        protected override void MouseMoveDraw(DrawingContext drawingContext)
        {
            // Draws, in thin black, the tick on this axis nearest to the partner's current offset.
            DrawTickLineAndValue(OffsetToTickNumber(OtherAxis.Offset), drawingContext, Brushes.Black, Brushes.Black, 0.5f);
        }

        #region Events handling

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);
            // The adorner is only added when there is a partner to place it on.
            if (OtherAxis != null)
            {
                e.Handled = true;
                AddAdorner();
            }
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            RemoveAdorner();
        }

        /// <summary>
        /// After the axis repaints, the adorner is invalidated so its overlay is redrawn against
        /// the new axis drawing.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            if (MouseMoveAdorner != null)
            {
                MouseMoveAdorner.InvalidateVisual();
            }
        }
        #endregion
        /// <summary>
        /// When this axis's tick is 0, 1 or the partner's TickMarks, the box of the matching
        /// partner label (first, second or last) is rebuilt by hand around the crossing tick in
        /// this axis's coordinates. The label may not be rendered yet, so the box is computed here,
        /// 3 pixels past the tick on vertical axes and ending 3 pixels before it on horizontal
        /// ones. A point inside the box is hit-tested on the partner instead, so the label receives
        /// the input. For any other tick the size stays Empty and the normal hit test runs.
        /// </summary>
        protected override HitTestResult HitTestCore(PointHitTestParameters hitTestParameters)
        {
            if (OtherAxis != null)
            {
                Size size = Size.Empty;
                if (PositionTickMark == 0)
                {
                    size = OtherAxis._firstLabel.DesiredSize;
                }
                else if (PositionTickMark == 1)
                {
                    size = OtherAxis._secondLabel.DesiredSize;
                }
                else if (PositionTickMark == OtherAxis.TickMarks)
                {
                    size = OtherAxis._lastLabel.DesiredSize;
                }

                if (size != Size.Empty)
                {
                    Rect r = new Rect(size);
                    int tickNumber = OtherAxis.PositionTickMark;
                    double p = GetTickPosition(GetMajorTickmaks(), tickNumber);
                    if (Orientation == Orientation.Vertical) //have to calc manually when element is not rendered
                    {
                        r.X = -size.Width / 2;
                        r.Y = p + 3;
                    }
                    else
                    {
                        r.X = p - 3 - size.Width;
                        r.Y = -size.Height / 2;
                    }
                    if (r.Contains(hitTestParameters.HitPoint))
                    {
                        GeneralTransform gt = TransformToVisual(OtherAxis);
                        return VisualTreeHelper.HitTest(OtherAxis, gt.Transform(hitTestParameters.HitPoint));
                    }
                }
            }
            return base.HitTestCore(hitTestParameters);
        }
        public void DrawTickLineAndValue(int tickNumber, DrawingContext drawingContext, Brush fill, Brush stroke, double strokeThickness)
        {
            // The tick is clamped to -1..TickMarks, and the two end positions draw only the line:
            // with 5 ticks, tick 9 becomes 5 and gets no value text.
            tickNumber = Math.Min(TickMarks, Math.Max(-1, tickNumber));

            drawingContext.DrawGeometry(null, new Pen(stroke, strokeThickness), GetTickLineByTickNumber(tickNumber));
            if (tickNumber >= 0 && tickNumber < TickMarks)
            {
                Point textPosition;
                FormattedText text = GetTickValueTextAndPositionByTickNumber(tickNumber, stroke, out textPosition);
                drawingContext.DrawText(text, textPosition);
            }
        }

        #endregion
        #region operations

        /// <summary>
        /// The data value is converted to a pixel offset on the partner, snapped to the nearest
        /// tick there, and applied without origin positioning.
        /// </summary>
        public override void MoveToValue(double value)
        {
            double offset = OtherAxis.Point2Screen(value);
            ApplyTickNumber(OtherLinearAxis.OffsetToTickNumber(offset), false);
        }

        /// <summary>
        /// The current offset is converted back to a data value, shifted by the delta, and
        /// converted to a pixel offset again before snapping to a tick.
        /// </summary>
        public override void MoveByValue(double value)
        {
            double point = OtherAxis.Screen2Point(Offset);
            double offset = OtherAxis.Point2Screen(point + value);
            ApplyTickNumber(OtherLinearAxis.OffsetToTickNumber(offset), false);
        }

        /// <summary>
        /// A new tick goes through AxisSetTickNumberCommand; the same tick only re-snaps the
        /// splitter, for example after a drag that ended near the current tick.
        /// </summary>
        protected override void ApplyTickNumber(int tickNumber, bool hasOriginPositioning)
        {
            if (tickNumber != PositionTickMark)
            {
                new AxisSetTickNumberCommand(this, tickNumber, hasOriginPositioning).Execute();
            }
            else
            {
                MoveRowOrCol(tickNumber);
            }
        }

        /// <summary>
        /// An effect axis resolves only to its ends: the first half maps to -1 and the second half
        /// to TickMarks. With one tick and a length of 100, offsets 20, 50 and 80 give -1, 0 and 1.
        /// Otherwise an edge zone at each end covers -1..0 and TickMarks-1..TickMarks, and the
        /// middle is mapped linearly. For example, with a length of 200, EdgeTickMarkScale 0.1,
        /// MainTicksRangeScale 0.8 and 5 ticks, offset 5 gives -1 and offset 100 gives (80 / 160) *
        /// 4 = 2.
        /// </summary>
        private int OffsetToTickNumber(double offset)
        {
            if (IsEffectAxis)
            {
                if (offset > Length(true) / 2)
                {
                    return TickMarks;
                }
                return -1;
            }
            double realOffset = GetRealOffset(offset);
            if (TickMarks == 1)
            {
                return (int)Math.Round(realOffset / Length(true) * 2 - 1);
            }
            double edgeRange = Length(true) * EdgeTickMarkScale;
            double outerRange = Length(true) - edgeRange;
            double majorTickmarksRange = Length(true) * MainTicksRangeScale;
            if (realOffset < edgeRange)
            {
                return (int)Math.Round(realOffset / edgeRange) - 1;
            }
            if (realOffset > outerRange)
            {
                return ((int)Math.Round((realOffset - outerRange) / edgeRange)) + TickMarks - 1;
            }

            return (int)Math.Round((realOffset - edgeRange) / majorTickmarksRange * (TickMarks - 1));
        }
        #endregion

        protected void AddAdorner()
        {
            // Any existing adorner is removed first, so there is at most one, and it goes on the
            // partner's adorner layer.
            RemoveAdorner();
            MouseMoveAdorner = new MouseMoveRTDataAdorner(OtherAxis);
            AdornerLayer layer = AdornerLayer.GetAdornerLayer(OtherAxis);
            layer.Add(MouseMoveAdorner);
        }

        private void RemoveAdorner()
        {
            if (MouseMoveAdorner == null)
            {
                return;
            }
            AdornerLayer layer = AdornerLayer.GetAdornerLayer(OtherAxis);
            if (layer != null)
            {
                layer.Remove(MouseMoveAdorner);
            }
            MouseMoveAdorner = null;
            // Also restores hit testing on the partner.
            if (OtherAxis != null)
            {
                OtherAxis.IsHitTestVisible = true;
            }
        }

        #region FixateSizeOfRows
        /// <summary>
        /// The length is applied at once if a splitter exists; otherwise it waits until a splitter
        /// is assigned.
        /// </summary>
        internal void FixateSize(double savedLength)
        {
            _savedLength = savedLength;
            if (Splitter != null)
            {
                FixateSizeOfRowsInner();
            }
        }

        /// <summary>
        /// NaN means no size is pending; the value is reset to NaN once it has been applied.
        /// </summary>
        private double _savedLength = Double.NaN;
        internal bool SizeFrozen { get; private set; } = false;

        /// <summary>
        /// The saved length is split at the partner tick's relative position into fixed pixel
        /// sizes, for example 400 at 0.25 gives 100 and 300. SizeFrozen then makes MoveRowOrCol
        /// ignore tick changes until ReleaseAutoReSize. A non-positive length or a missing
        /// splitter, grid or partner only triggers the debug assertion.
        /// </summary>
        private void FixateSizeOfRowsInner()
        {

            if (Double.IsNaN(_savedLength) || SizeFrozen)
            {
                return;
            }

            if (Splitter == null || Splitter.Parent == null || OtherAxis == null || _savedLength <= 0)
            {
                DebugTools.DevAssert(false);
                return;
            }

            double offset1 = _savedLength * OtherLinearAxis.GetTickRelativePosition(PositionTickMark);
            double offset2 = _savedLength - offset1;
            // A comparer result below 1 means the remainder is not greater than zero, so it is
            // pinned to exactly 0.
            if (DoubleComparer.DefaultDoubleComparer.Compare(offset2, 0) < 1)
            {
                offset2 = 0;
            }

            SizeFrozen = true;
            Grid gridParent = (Grid)Splitter.Parent;
            if (Orientation == Orientation.Horizontal)
            {
                gridParent.RowDefinitions[ColOrRowIndex1].Height = new GridLength(offset1, GridUnitType.Pixel);
                gridParent.RowDefinitions[ColOrRowIndex2].Height = new GridLength(offset2, GridUnitType.Pixel);
            }
            else
            {
                gridParent.ColumnDefinitions[ColOrRowIndex1].Width = new GridLength(offset1, GridUnitType.Pixel);
                gridParent.ColumnDefinitions[ColOrRowIndex2].Width = new GridLength(offset2, GridUnitType.Pixel);
            }
            _savedLength = Double.NaN;
        }

        #endregion FixateSizeOfRows

        #region AutoSizable
        public override double GetPerpendicularAxisPositionRatio()
        {
            if (OtherAxis == null)
            {
                return base.GetPerpendicularAxisPositionRatio();
            }
            // Relative position on this axis of the tick where the partner crosses it.
            return GetTickRelativePosition(OtherAxis.PositionTickMark);
        }

        /// <summary>
        /// Turns the frozen pixel sizes into star sizes with the same numbers, so the current
        /// proportion is kept as the grid resizes. Returns true when nothing is frozen or the
        /// release succeeded, and false only when there is no splitter in a grid.
        /// </summary>
        internal bool ReleaseAutoReSize()
        {

            if (!SizeFrozen)
            {
                return true;
            }
            if (Splitter == null || Splitter.Parent == null)
            {
                DebugTools.DevAssert(false);
                return false;
            }

            Grid gridParent = (Grid)Splitter.Parent;
            if (Orientation == Orientation.Horizontal)
            {
                gridParent.RowDefinitions[ColOrRowIndex1].Height = new GridLength(gridParent.RowDefinitions[ColOrRowIndex1].Height.Value, GridUnitType.Star);
                gridParent.RowDefinitions[ColOrRowIndex2].Height = new GridLength(gridParent.RowDefinitions[ColOrRowIndex2].Height.Value, GridUnitType.Star);
            }
            else
            {
                gridParent.ColumnDefinitions[ColOrRowIndex1].Width = new GridLength(gridParent.ColumnDefinitions[ColOrRowIndex1].Width.Value, GridUnitType.Star);
                gridParent.ColumnDefinitions[ColOrRowIndex2].Width = new GridLength(gridParent.ColumnDefinitions[ColOrRowIndex2].Width.Value, GridUnitType.Star);
            }
            SizeFrozen = false;
            return true;
        }

        #endregion AutoSizable
        #endregion
    }
}
