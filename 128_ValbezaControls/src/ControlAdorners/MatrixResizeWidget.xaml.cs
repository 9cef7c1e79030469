/*
 * Lets the user choose which block of rows and columns of a matrix is displayed, through a popup
 * whose InnerMatrixMargin marks that block inside a scaled outline of the whole matrix.
 * CreatePopup tells the equation control that resizing has started, builds the widget from the
 * matrix's format and original size, and opens the popup at the mouse. Closing the popup stops
 * resizing, may return focus to the equation, and disposes the widget. The block is held as
 * margins measured in CellStep units. CalculateInnerMatrixMargin turns format changes into a
 * margin, and while a VisualDragger drag is in progress UpdateMatrixFormat turns margin changes
 * back into Size and Offset commands. The _isDragging flag decides which of these two paths runs,
 * so neither path triggers the other.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Valbeza.Controls.Core;
using Valbeza.Controls.Internal;
using Valbeza.Undo;

namespace Valbeza.Controls.ControlAdorners
{
	/// <summary>
	/// Interaction logic for MatrixResizeWidget.xaml
	/// </summary>
	public partial class MatrixResizeWidget : UserControl, IDisposable
	{
        public const double OuterGrabAreaSize = 20;

        /// <summary>
        /// True only between DragStart and DragEnd. While it is set, margin changes are written to
        /// the matrix format, and format changes leave the margin alone.
        /// </summary>
        private bool _isDragging = false;
        /// <summary>
        /// Open only during a drag, so that all Size and Offset commands issued by that drag run
        /// inside one scope. It is disposed and cleared at drag end.
        /// </summary>
        private CommandScope _commandScope = null;

        /// <summary>
        /// Target of the Size and Offset commands and of the start and stop resizing calls.
        /// </summary>
        private readonly EquationControl _eqControl;


        internal MatrixResizeWidget(EquationControl eqControl, VisualMatrixNode visualMatrix)
        {
            InitializeComponent();
            _eqControl = eqControl;

            // Watch for drag start/end events.
            AddHandler(VisualDragger.DragStartEvent, new RoutedEventHandler(HandleDragStart));
            AddHandler(VisualDragger.DragEndEvent, new RoutedEventHandler(HandleDragEnd));
        }

        internal static Popup CreatePopup(EquationControl eqControl, VisualMatrixNode visualMatrix)
        {
            // Paired with StopResizingMatrix in MatrixWidgetPopupClosed, which runs when this
            // popup closes.
            eqControl.StartResizingMatrix(visualMatrix);
            MatrixFormat format = eqControl.GetFormatForVisualMatrix(visualMatrix);
            TableSize totalSize = visualMatrix.OriginalSize;
            // MatrixFormat is assigned before TotalSize because the TotalSize change handler
            // computes the margin from MatrixFormat. That first margin is not written back, since
            // no drag is in progress.
            MatrixResizeWidget widget = new MatrixResizeWidget(eqControl, visualMatrix) { MatrixFormat = format, TotalSize = totalSize };

            TableCoordinate? errorCell = visualMatrix.ErrorCell;
            if (errorCell != null)
            {
                widget.ErrorIndicatorVisible = Visibility.Visible;
                // OuterMatrixWidth was already set by the TotalSize handler, and this places the
                // marker at the centre of the error cell. For a 100-wide outline of 4 columns and
                // error column 1, the result is 100 / 4 * 1.5 = 37.5.
                widget.XErrorIndicator = widget.OuterMatrixWidth / widget.TotalSize.Columns * (errorCell.Value.Column + 0.5);
                widget.YErrorIndicator = widget.OuterMatrixHeight / widget.TotalSize.Rows * (errorCell.Value.Row + 0.5);
            }

            // With StaysOpen false, a click outside closes the popup and reaches the same Closed
            // handler as a key press. AllowsTransparency must be true for the fade animation to
            // show.
            Popup p = new Popup()
            {
                StaysOpen = false,
                PopupAnimation = PopupAnimation.Fade,
                Placement = PlacementMode.MousePoint,
                AllowsTransparency = true,
                Child = widget
            };

            // Focus events
            widget.Focusable = true;
            // The widget takes focus once the popup is open, so its KeyDown handler receives key
            // presses.
            p.Opened += (s, e) =>
            {
                widget.Focus();
            };
            p.Closed += MatrixWidgetPopupClosed;
            // Any key closes the popup.
            widget.KeyDown += (object sender, KeyEventArgs args) => 
            {
                p.IsOpen = false;
                // Save to GotKeyPressEvent to store what exactly stop matrix resizing
                // (press key or mouse click)before popup is closed. When widget got key press event, then 
                // focus will be put back on the Equation as soon as the popup closes, 
                widget.GotKeyPressEvent = true;
            };

            p.IsOpen = true;

            return p;
        }

        /// <summary>
        /// Using a DependencyProperty as the backing store for MatrixFormat.  This enables animation, styling, binding, etc...
        /// </summary>
        public static readonly DependencyProperty MatrixFormatProperty =
            DependencyProperty.Register("MatrixFormat", typeof(MatrixFormat), typeof(MatrixResizeWidget), new PropertyMetadata(MatrixFormatChanged));

        /// <summary>
        /// Moves the FormatChanged subscription from the old format to the new one, so the widget
        /// listens to one format at a time, and then refreshes DisplayedOffset. Dispose removes the
        /// last subscription.
        /// </summary>
        private static void MatrixFormatChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MatrixResizeWidget mw = (MatrixResizeWidget)d;
            MatrixFormat oldFormat = (MatrixFormat)(e.OldValue);
            MatrixFormat newFormat = (MatrixFormat)(e.NewValue);

            if (oldFormat != null)
            {
                MatrixFormat oldMF = e.OldValue as MatrixFormat;
                if (oldMF != null)
                {
                    oldMF.FormatChanged -= mw.HandleMatrixFormatChanged;
                }
            }

            if (newFormat != null)
            {
                MatrixFormat newMF = e.NewValue as MatrixFormat;
                if (newMF != null)
                {
                    newMF.FormatChanged += mw.HandleMatrixFormatChanged;
                }

                mw.CalulateDisplayedOffset();
            }
        }

        private void HandleMatrixFormatChanged(string propertyName, object newValue)
        {
            // Only Offset and Size affect the margin and the displayed offset; changes to any
            // other property are ignored.
            if (propertyName != "Offset" && propertyName != "Size")
                return;

            // During a drag the margin is driven by the drag itself and is snapped to whole cells
            // in HandleDragEnd. Recomputing it here would also send a new margin back through
            // UpdateMatrixFormat.
            if (!_isDragging)
            {
                CalculateInnerMatrixMargin();
            }

            CalulateDisplayedOffset();
        }

        public MatrixFormat MatrixFormat
        {
            get { return (MatrixFormat)GetValue(MatrixFormatProperty); }
            set { SetValue(MatrixFormatProperty, value); }
        }

        /// <summary>
        /// Using a DependencyProperty as the backing store for TotalSize.  This enables animation, styling, binding, etc...
        /// </summary>
        public static readonly DependencyProperty TotalSizeProperty =
            DependencyProperty.Register("TotalSize", typeof(TableSize), typeof(MatrixResizeWidget), new PropertyMetadata(TotalSizeChanged));

        /// <summary>
        /// A new total size rescales the outline before the margin is recomputed from MatrixFormat.
        /// </summary>
        private static void TotalSizeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MatrixResizeWidget mw = (MatrixResizeWidget)d;
            mw.SetHeightWidth();
            mw.CalculateInnerMatrixMargin();
        }

        public TableSize TotalSize
        {
            get { return (TableSize)GetValue(TotalSizeProperty); }
            set { SetValue(TotalSizeProperty, value); }
        }

        /// <summary>
        /// Using a DependencyProperty as the backing store for InnerMatrixMargin.  This enables animation, styling, binding, etc...
        /// </summary>
        public static readonly DependencyProperty InnerMatrixMarginProperty =
            DependencyProperty.Register("InnerMatrixMargin", typeof(Thickness), typeof(MatrixResizeWidget), new PropertyMetadata(InnerMatrixMarginChanged));

        /// <summary>
        /// Every margin change reaches UpdateMatrixFormat, which acts only while dragging.
        /// </summary>
        private static void InnerMatrixMarginChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MatrixResizeWidget mw = (MatrixResizeWidget)d;
            mw.UpdateMatrixFormat();
        }

        public Thickness InnerMatrixMargin
        {
            get { return (Thickness)GetValue(InnerMatrixMarginProperty); }
            set { SetValue(InnerMatrixMarginProperty, value); }
        }

        /// <summary>
        /// Using a DependencyProperty as the backing store for OuterMatrixWidth.  This enables animation, styling, binding, etc...
        /// </summary>
        public static readonly DependencyProperty OuterMatrixWidthProperty =
            DependencyProperty.Register("OuterMatrixWidth", typeof(double), typeof(MatrixResizeWidget),
                new PropertyMetadata(MinimalSize, Ignore, NotLessThanMinimalSize));

        public double OuterMatrixWidth
        {
            get { return (double)GetValue(OuterMatrixWidthProperty); }
            set { SetValue(OuterMatrixWidthProperty, value); }
        }

        /// <summary>
        /// Using a DependencyProperty as the backing store for OuterMatrixHeight.  This enables animation, styling, binding, etc...
        /// </summary>
        public static readonly DependencyProperty OuterMatrixHeightProperty =
            DependencyProperty.Register("OuterMatrixHeight", typeof(double), typeof(MatrixResizeWidget), new PropertyMetadata(MinimalSize, Ignore, NotLessThanMinimalSize));

        /// <summary>
        /// Coerces both outer dimensions to at least MinimalSize, so a very thin matrix still gets
        /// a usable outline. A 1 by 20 matrix would compute 100 * 1 / 20 = 5, which becomes 10.
        /// </summary>
        private static object NotLessThanMinimalSize(DependencyObject d, object basevalue)
        {
            double value = (double)basevalue;
            return (value < MinimalSize) ? MinimalSize : value;
        }

        private static void Ignore(DependencyObject d, DependencyPropertyChangedEventArgs e) { }

        public double OuterMatrixHeight
        {
            get { return (double)GetValue(OuterMatrixHeightProperty); }
            set { SetValue(OuterMatrixHeightProperty, value); }
        }

        /// <summary>
        /// Length in widget units of the longer side of the outline; CellStep divides it by the
        /// larger dimension.
        /// </summary>
        private const double MaxWidgetSize = 100;
        private const double MinimalSize = 10;

        /// <summary>
        /// Using a DependencyProperty as the backing store for DisplayedOffset.  This enables animation, styling, binding, etc...
        /// </summary>
        public static readonly DependencyProperty DisplayedOffsetProperty =
            DependencyProperty.Register("DisplayedOffset", typeof(TableCoordinate), typeof(MatrixResizeWidget));

        public TableCoordinate DisplayedOffset
        {
            get { return (TableCoordinate)GetValue(DisplayedOffsetProperty); }
            set { SetValue(DisplayedOffsetProperty, value); }
        }


        
        /// <summary>
        /// Using a DependencyProperty as the backing store for ErrorIndicatorVisible.  
        /// This enables animation, styling, binding, etc...
        /// </summary>
        public static readonly DependencyProperty ErrorIndicatorVisibleProperty = 
            DependencyProperty.Register("ErrorIndicatorVisible", typeof(Visibility), typeof(MatrixResizeWidget), 
            new PropertyMetadata(Visibility.Hidden));

        public Visibility ErrorIndicatorVisible
        {
            get { return (Visibility)GetValue(ErrorIndicatorVisibleProperty); }
            set { SetValue(ErrorIndicatorVisibleProperty, value); }
        }

        /// <summary>
        /// Using a DependencyProperty as the backing store for XErrorIndicator.  This enables animation, styling, binding, etc...
        /// </summary>
        public static readonly DependencyProperty XErrorIndicatorProperty =
            DependencyProperty.Register("XErrorIndicator", typeof(double), typeof(MatrixResizeWidget), new PropertyMetadata(0.0));

        public double XErrorIndicator
        {
            get { return (double)GetValue(XErrorIndicatorProperty); }
            set { SetValue(XErrorIndicatorProperty, value); }
        }

        /// <summary>
        /// Using a DependencyProperty as the backing store for YErrorIndicator.  This enables animation, styling, binding, etc...
        /// </summary>
        public static readonly DependencyProperty YErrorIndicatorProperty =
            DependencyProperty.Register("YErrorIndicator", typeof(double), typeof(MatrixResizeWidget), new PropertyMetadata(0.0));

        public double YErrorIndicator
        {
            get { return (double)GetValue(YErrorIndicatorProperty); }
            set { SetValue(YErrorIndicatorProperty, value); }
        }

        /// <summary>
        /// Converts the adjusted format into margins in CellStep units. The Thickness constructor
        /// takes left, top, right and bottom, so the result is Left = offset columns, Top = offset
        /// rows, Right = columns after the block and Bottom = rows after it, which is the layout
        /// UpdateMatrixFormat reads. Example: 4 rows by 5 columns gives CellStep 20. Offset (1, 2)
        /// with size (2, 2) leaves 1 row and 1 column after the block, giving Left 40, Top 20,
        /// Right 20 and Bottom 20.
        /// </summary>
        private void CalculateInnerMatrixMargin()
        {
            MatrixFormat mf = MatrixFormat.GetFormatAdjustedForActualMatrixSize(TotalSize, MatrixFormat);
            mf.ShowIndices = false;

            int rowsAfter = TotalSize.Rows - mf.Offset.Row - mf.Size.Rows;
            int columnsAfter = TotalSize.Columns - mf.Offset.Column - mf.Size.Columns;

            double top = mf.Offset.Column * CellStep;
            double left = mf.Offset.Row * CellStep;
            double bottom = columnsAfter * CellStep;
            double right = rowsAfter * CellStep;

            InnerMatrixMargin = new Thickness(top, left, bottom, right);
        }

        /// <summary>
        /// Called from MatrixWidgetPopupClosed; removes the subscription added when MatrixFormat
        /// was assigned.
        /// </summary>
        public void Dispose()
        {
            // Tell the resize widget to stop listening for events on the client matrix format.
            MatrixFormat.FormatChanged -= HandleMatrixFormatChanged;
        }

        /// <summary>
        /// Turns a dragged margin back into whole cells, truncating toward zero. It clamps so the
        /// offset stays inside the table and the block keeps at least one row and one column
        /// without passing the table edge. Continuing the example, Left 45 and Top 20 give offset
        /// (1, 2). Bottom + Top = 40 gives 4 - 2 = 2 rows, and Right + Left = 65 gives 5 - 3 = 2
        /// columns.
        /// </summary>
        private void UpdateMatrixFormat()
        {
            if (!_isDragging)
                return;

            // The margin was rell over so these are the only parameters that has been changed.

            // Offset
            int newOffsetColumn = (int)(InnerMatrixMargin.Left / CellStep);
            newOffsetColumn = Math.Min(Math.Max(newOffsetColumn, 0), TotalSize.Columns - 1);
            int newOffsetRow = (int)(InnerMatrixMargin.Top / CellStep);
            newOffsetRow = Math.Min(Math.Max(newOffsetRow, 0), TotalSize.Rows - 1);
            TableCoordinate newOffset = new TableCoordinate(newOffsetRow, newOffsetColumn);

            // Rows
            int newRows = TotalSize.Rows - (int)((InnerMatrixMargin.Bottom + InnerMatrixMargin.Top) / CellStep);
            newRows = Math.Min(Math.Max(1, newRows), TotalSize.Rows - newOffset.Row);

            // Columns
            int newColumns = TotalSize.Columns - ((int)((InnerMatrixMargin.Right + InnerMatrixMargin.Left) / CellStep));
            newColumns = Math.Min(Math.Max(1, newColumns), TotalSize.Columns - newOffset.Column);
            TableSize newSize = new TableSize(newRows, newColumns);

            // Both commands go through the equation control and run inside the CommandScope opened
            // by HandleDragStart.
            MatrixFormat.SetMatrixFormatFieldCommand.Execute(new SetPropertyValueCommandParameter(MatrixFormat, "Size", newSize, null), _eqControl);
            MatrixFormat.SetMatrixFormatFieldCommand.Execute(new SetPropertyValueCommandParameter(MatrixFormat, "Offset", newOffset, null), _eqControl);
        }

        private double CellStep
        {
            // Size of one cell in widget units, based on the larger dimension so the whole table
            // fits in MaxWidgetSize. For 4 rows by 5 columns this is 100 / 5 = 20.
            get { return MaxWidgetSize / Math.Max(TotalSize.Columns, TotalSize.Rows); }
        }

        /// <summary>
        /// Gives the longer side MaxWidgetSize and scales the other side by the ratio of rows to
        /// columns. For 4 rows by 5 columns the height is 100 * 4 / 5 = 80 and the width is 100.
        /// When both counts are zero, the else branch sets both sides to 100.
        /// </summary>
        private void SetHeightWidth()
        {
            if (TotalSize.Rows > TotalSize.Columns)
            {
                if (TotalSize.Rows > 0)
                {
                    OuterMatrixWidth = MaxWidgetSize * TotalSize.Columns / TotalSize.Rows;
                }
                else
                {
                    OuterMatrixWidth = MaxWidgetSize;
                }
                OuterMatrixHeight = MaxWidgetSize;
            }
            else
            {
                if (TotalSize.Columns > 0)
                {
                    OuterMatrixHeight = MaxWidgetSize * TotalSize.Rows / TotalSize.Columns;
                }
                else
                {
                    OuterMatrixHeight = MaxWidgetSize;
                }
                OuterMatrixWidth = MaxWidgetSize;
            }
        }

        /// <summary>
        /// The assertion expects drags not to overlap, and each drag gets its own scope.
        /// </summary>
        private void HandleDragStart(object sender, RoutedEventArgs e)
        {
            _isDragging = true;
            DebugTools.DevAssert(_commandScope == null, null);
            _commandScope = new CommandScope("DragStart");
        }

        private void HandleDragEnd(object sender, RoutedEventArgs e)
        {
            // The flag is cleared before recomputing, so the snapped margin set by
            // CalculateInnerMatrixMargin does not pass through UpdateMatrixFormat and issue more
            // commands. The scope is closed only after that.
            _isDragging = false;
            CalculateInnerMatrixMargin();
            _commandScope.Dispose();
            _commandScope = null;
        }

        private void CalulateDisplayedOffset()
        {
            // Adds Origin to each zero-based offset so the shown indices follow the matrix origin.
            // With Origin 1, offset (0, 2) is shown as (1, 3).
            DisplayedOffset = new TableCoordinate(MatrixFormat.Offset.Row + MatrixFormat.Origin, MatrixFormat.Offset.Column + MatrixFormat.Origin );
        }

        /// <summary>
        /// Set by the popup's KeyDown handler and read when the popup closes, to tell a key press
        /// from a click outside.
        /// </summary>
        public bool GotKeyPressEvent { get; private set; }

        /// <summary>
        /// Shared Closed handler that finds the widget through Popup.Child and ends resizing on its
        /// equation control. It reactivates the equation only when a key closed the popup, then
        /// disposes the widget.
        /// </summary>
        private static void MatrixWidgetPopupClosed(object sender, EventArgs e)
        {
            Popup p = sender as Popup;
            if (p == null)
            {
                return;
            }

            MatrixResizeWidget mw = p.Child as MatrixResizeWidget;
            if (mw != null)
            {
                EquationControl eqc = mw._eqControl;
                if (eqc != null)
                {
                    eqc.StopResizingMatrix();
                    // a case when matrix has been closed due to special key pressed
                    if (mw.GotKeyPressEvent)
                    {
                        // put focus back on the Equation associated with the resized matrix
                        eqc.Activate(true);
                    }
                }
                mw.Dispose();
            }
        }
    }
}
