/*
 * Shows three drag handles (right, down and down-right) around a rendered matrix and turns mouse
 * drags into changes of the matrix's visible row and column count. A drag start opens a command
 * scope and tells the equation control that resizing has begun. Each drag event derives a new
 * TableSize from the drag vector and pixel thresholds, and runs a set-size command only when that
 * size differs. Drag end closes the scope and stops resizing. Setting VisualMatrix re-links the
 * adorner, reloads the format, recomputes thresholds and re-bases any active drag, and
 * ArrangeOverride places the handles along the matrix fences.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Valbeza.Controls.Core;
using Valbeza.Controls.Internal;
using Valbeza.Undo;
using Valbeza.Wpf;

#nullable enable

namespace Valbeza.Controls.ControlAdorners;

public partial class MatrixResizeAdorner : VisualAdorner
{
    /// <summary>
    /// Hides the base Thickness property with a default of 10; ArrangeOverride uses it as the width
    /// of each handle strip and the side of the corner square.
    /// </summary>
    public new static readonly DependencyProperty ThicknessProperty = DependencyProperty.Register(
        "Thickness", typeof(double), typeof(MatrixResizeAdorner), new PropertyMetadata(DefaultThickness));

    private const double DefaultThickness = 10;
    /// <summary>
    /// Holds the current format of the matrix: its Size is the visible row and column count and its
    /// Offset caps growth. It is reloaded on drag start and on every matrix change.
    /// </summary>
    private MatrixFormat MatrixFormat { get; set; }

    /// <summary>
    /// A change re-arranges and re-renders the adorner, and the callback re-links it to the new
    /// matrix.
    /// </summary>
    public static readonly DependencyProperty VisualMatrixProperty = DependencyProperty.Register(
        "VisualMatrix", typeof(VisualMatrixNode), typeof(MatrixResizeAdorner),
        new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender,
            VisualMatrixChanged));

    private readonly EquationControl _eqControl;
    /// <summary>
    /// Set only between DragStart and DragEnd; Dragger_Drag dereferences it with '!', so drag
    /// events must fall inside that window.
    /// </summary>
    private VisualDragger? _activeDragger;
    private readonly VerticalFence _rightBracket;
    /// <summary>
    /// Together with _positionBeforeSizeChanged this gives hysteresis: after a size step, the
    /// pointer position (start point plus vector) is kept, and the next step on either axis
    /// compares against that offset rather than the plain thresholds.
    /// </summary>
    private bool _matrixSizeChanged;
    private Point _positionBeforeSizeChanged;

    /// <summary>
    /// Record whether the last step on each axis grew the matrix, which picks the branch the
    /// hysteresis check takes.
    /// </summary>
    private bool _rowAdded;
    private bool _columnAdded;
    private double _rowAddThreshold;
    private double _rowRemoveThreshold;
    private double _columnAddThreshold;
    private double _columnRemoveThreshold;
    /// <summary>
    /// Groups every size command issued during one drag; it is created in DragStart and disposed in
    /// DragEnd.
    /// </summary>
    private CommandScope? _commandScope;
    private TableSize _startDragTableSize;

    public IList<int>? MatrixPathFromRoot { get; set; }

    internal MatrixResizeAdorner(EquationControl equationControl, VisualMatrixNode visualMatrix) : base(equationControl, true)
    {
        InitializeComponent();
        _eqControl = equationControl;

        // Drag coordinates are taken relative to the main window, and ResetDraggingStartPoint
        // transforms the matrix corner into this same element.
        var mainWindow = Application.Current.MainWindow;
        RightDragger.ReferenceElement = mainWindow;
        DownDragger.ReferenceElement = mainWindow;
        DownRightDragger.ReferenceElement = mainWindow;

        IsHitTestVisible = true;

        _rightBracket = VerticalFence.CreateRightBracket();
        _rightBracket.HorizontalAlignment = HorizontalAlignment.Center;
        RightDragger.Content = _rightBracket;
        // Assigned last because the change callback reads _eqControl, _rightBracket and the
        // draggers, which must already be set.
        VisualMatrix = visualMatrix;
    }

    public double Thickness
    {
        get { return (double)GetValue(ThicknessProperty); }
        set { SetValue(ThicknessProperty, value); }
    }

    private static void VisualMatrixChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
    {
        MatrixResizeAdorner matrixResizeAdorner = (MatrixResizeAdorner)obj;
        matrixResizeAdorner.HandleVisualMatrixChanged((VisualMatrixNode)args.OldValue, (VisualMatrixNode)args.NewValue);
    }

    internal VisualMatrixNode VisualMatrix
    {
        get { return (VisualMatrixNode)GetValue(VisualMatrixProperty); }
        set { SetValue(VisualMatrixProperty, value); }
    }

    #region Drag Handler

    private void Dragger_DragStart(object sender, MouseEventArgs e)
    {
        // A new drag must not start while a scope from an earlier drag is still open.
        DebugTools.DevAssert(_commandScope == null);
        _commandScope = new CommandScope("DragStart", true);
        _activeDragger = e.OriginalSource as VisualDragger;
        _eqControl.StartResizingMatrix(VisualMatrix);

        MatrixFormat = _eqControl.GetFormatForVisualMatrix(VisualMatrix);
        // Hands the dragger the matrix's bottom-right corner in main-window coordinates via
        // ResetDrag.
        ResetDraggingStartPoint();
    }

    private void Dragger_DragEnd(object sender, RoutedEventArgs e)
    {
        _activeDragger = null;
        _commandScope!.Dispose();
        _commandScope = null;
        InvalidateArrange();
        _eqControl.StopResizingMatrix();
    }

    private void Dragger_Drag(object sender, Valbeza.Controls.Core.DragEventArgs e)
    {
        // Starts from the current size; in Both mode the column step runs first and the row step
        // sees its result and its effect on the shared flag.
        TableSize newSize = MatrixFormat.Size;
        switch (_activeDragger!.Direction)
        {
            case DraggingDirection.LeftRight:
                DragLeftRight(e.DraggingVector, ref newSize);
                break;
            case DraggingDirection.UpDown:
                DragUpDown(e.DraggingVector, ref newSize);
                break;
            case DraggingDirection.Both:
                DragLeftRight(e.DraggingVector, ref newSize);
                DragUpDown(e.DraggingVector, ref newSize);
                break;
        }

        // An unchanged size issues no command, so a drag that stays inside the thresholds adds no
        // undo entries.
        if (MatrixFormat.Size != newSize)
        {
            _positionBeforeSizeChanged = _activeDragger.DragStartPoint + e.DraggingVector;
            _matrixSizeChanged = true;

            MatrixFormat.SetMatrixFormatFieldCommand.Execute(
                new SetPropertyValueCommandParameter(MatrixFormat, "Size", newSize), _eqControl);
        }

        // Keeps the handle visible and re-arranges so a dragged handle follows the mouse.
        _activeDragger.BringIntoView();
        InvalidateArrange();
    }

    /// <summary>
    /// With a step pending: after an add, a vector above minus the remove threshold clears the flag
    /// and falls through to the plain checks, while one above the recorded offset removes a row;
    /// after a remove the mirror rules apply. If the flag is still set, the method returns.
    /// Example: add threshold 16, vector.Y 20 adds a row.
    /// </summary>
    private void DragUpDown(Vector vector, ref TableSize newSize)
    {
        if (_matrixSizeChanged)
        {
            if (_rowAdded)
            {
                if (vector.Y > -_rowRemoveThreshold)
                    _matrixSizeChanged = false;
                else if (vector.Y < _positionBeforeSizeChanged.Y - _activeDragger!.DragStartPoint.Y)
                    RemoveRow(ref newSize);
            }
            else
            {
                if (vector.Y < _rowAddThreshold)
                    _matrixSizeChanged = false;
                else if (vector.Y > _positionBeforeSizeChanged.Y - _activeDragger!.DragStartPoint.Y)
                    AddRow(ref newSize);
            }
        }

        if (_matrixSizeChanged)
            return;

        if (vector.Y > _rowAddThreshold)
            AddRow(ref newSize);
        else if (vector.Y < -_rowRemoveThreshold)
            RemoveRow(ref newSize);
    }

    private void AddRow(ref TableSize newSize)
    {
        // Growth stops when visible rows plus the row offset reach the original row count.
        // Example: original 4, offset 1, size 3 gives 3+1>=4, so no row is added and newSize is
        // unchanged.
        if (newSize.Rows + MatrixFormat.Offset.Row >= VisualMatrix.OriginalSize.Rows)
        {
            return;
        }

        newSize.Rows++;
        _rowAdded = true;
    }

    private void RemoveRow(ref TableSize newSize)
    {
        if (newSize.Rows <= 0)
            return;

        // A size above the original count snaps down to original−1. Example: original 3, size 5
        // gives 2. Otherwise the count drops by one, never below 0.
        if (newSize.Rows > VisualMatrix.OriginalSize.Rows)
            newSize.Rows = VisualMatrix.OriginalSize.Rows - 1;
        else
            newSize.Rows--;

        _rowAdded = false;
    }

    /// <summary>
    /// Column counterpart of DragUpDown, using X and the column thresholds; it shares
    /// _matrixSizeChanged with the row logic.
    /// </summary>
    private void DragLeftRight(Vector vector, ref TableSize newSize)
    {
        if (_matrixSizeChanged)
        {
            if (_columnAdded)
            {
                if (vector.X > -_columnRemoveThreshold)
                    _matrixSizeChanged = false;
                else if (vector.X < _positionBeforeSizeChanged.X - _activeDragger!.DragStartPoint.X)
                    RemoveColumn(ref newSize);
            }
            else
            {
                if (vector.X < _columnAddThreshold)
                    _matrixSizeChanged = false;
                else if (vector.X > _positionBeforeSizeChanged.X - _activeDragger!.DragStartPoint.X)
                    AddColumn(ref newSize);
            }
        }

        if (_matrixSizeChanged)
            return;

        if (vector.X > _columnAddThreshold)
            AddColumn(ref newSize);
        else if (vector.X < -_columnRemoveThreshold)
            RemoveColumn(ref newSize);

    }

    private void AddColumn(ref TableSize newSize)
    {
        // Same cap as AddRow, using columns and the column offset.
        if (newSize.Columns + MatrixFormat.Offset.Column >= VisualMatrix.OriginalSize.Columns)
        {
            return;
        }

        newSize.Columns++;
        _columnAdded = true;
    }

    private void RemoveColumn(ref TableSize newSize)
    {
        if (newSize.Columns <= 0)
            return;

        // Same snapping as RemoveRow: above the original count goes to original−1, otherwise it
        // drops by one down to 0.
        if (newSize.Columns > VisualMatrix.OriginalSize.Columns)
            newSize.Columns = VisualMatrix.OriginalSize.Columns - 1;
        else
            newSize.Columns--;

        _columnAdded = false;
    }

    #endregion

    private void HandleVisualMatrixChanged(VisualMatrixNode? oldMatrix, VisualMatrixNode? newMatrix)
    {
        // Only clears the old matrix's back-reference if it still points to this adorner, so
        // another adorner's link is kept.
        if (oldMatrix != null && oldMatrix.ResizeAdorner == this)
            oldMatrix.ResizeAdorner = null;

        DebugTools.DevAssert(newMatrix == VisualMatrix);

        if (VisualMatrix != null)
            VisualMatrix.ResizeAdorner = this;

        MatrixFormat = _eqControl.GetFormatForVisualMatrix(VisualMatrix);
        MatrixPathFromRoot = _eqControl.GetMatrixPathFromRoot(VisualMatrix);

        RightDragger.DraggedElement = VisualMatrix;
        DownDragger.DraggedElement = VisualMatrix;
        DownRightDragger.DraggedElement = VisualMatrix;

        // During a drag, the new matrix may not be measured yet; pumping the dispatcher at
        // Background priority lets layout run before the bracket size and thresholds read its
        // sizes.
        if (_activeDragger != null && !VisualMatrix.IsMeasureValid)
        {
            WpfUtils.DoEvents(VisualMatrix.Dispatcher, DispatcherPriority.Background);
        }

        SetRightBracketSize();

        CalculateThresholds();

        // Re-bases an active drag on the new matrix's bottom-right corner.
        ResetDraggingStartPoint();
    }

    public override void Remove()
    {
        base.Remove();
        // Unlinks the matrix only when it still points to this adorner.
        if (VisualMatrix != null && VisualMatrix.ResizeAdorner == this)
            VisualMatrix.ResizeAdorner = null;
    }

    private void SetRightBracketSize()
    {
        Size contentSize = VisualMatrix.DesiredSizeWithoutFences;
        _rightBracket.ContentSize = contentSize;
    }

    /// <summary>
    /// Thresholds start at the size of "0" in the matrix font. Remove thresholds add the content
    /// margin, plus the last cell's text size and spacing when fewer rows or columns are shown than
    /// the original. Example: "0" height 16, bottom margin 4, last cell 16, spacing 6 gives add 16
    /// and remove 42.
    /// </summary>
    private void CalculateThresholds()
    {
        var formattedText = new FormattedText("0", CultureInfo.CurrentUICulture, VisualMatrix.FlowDirection,
            VisualMatrix.Font.FontTypeface, VisualMatrix.Font.FontSize, Brushes.Black);

        _rowAddThreshold = formattedText.Height;
        _rowRemoveThreshold = formattedText.Height;
        _columnAddThreshold = formattedText.Width;
        _columnRemoveThreshold = formattedText.Width;

        double rowSpacing = 0;
        double columnSpacing = 0;

        if (VisualMatrix.Children[0] is VisualMatrixContents content)
        {
            _rowRemoveThreshold += content.Margin.Bottom;
            _columnRemoveThreshold += content.Margin.Right;

            rowSpacing = content.RowSpacing;
            columnSpacing = content.ColumnSpacing;
        }

        // If the last cell is not a text node, the last-cell extra is left out.
        if (VisualMatrix.Cells[VisualMatrix.Cells.Count - 1] is not VisualTextNode lastCell)
            return;

        var lastCellText = new FormattedText(lastCell.Text, CultureInfo.CurrentUICulture, VisualMatrix.FlowDirection,
            VisualMatrix.Font.FontTypeface, VisualMatrix.Font.FontSize, Brushes.Black);

        if (MatrixFormat.Size.Rows < VisualMatrix.OriginalSize.Rows)
            _rowRemoveThreshold += lastCellText.Height + rowSpacing;

        if (MatrixFormat.Size.Columns < VisualMatrix.OriginalSize.Columns)
            _columnRemoveThreshold += lastCellText.Width + columnSpacing;
    }

    private void ResetDraggingStartPoint()
    {
        if (_activeDragger != null)
        {
            try
            {
                Point pt = VisualMatrix
                    .TransformToAncestor(_activeDragger.ReferenceElement as Visual)
                    .Transform(new Point(VisualMatrix.ActualWidth, VisualMatrix.ActualHeight));

                _activeDragger.ResetDrag(pt);
            }
            catch (InvalidOperationException)
            {
                return;
            }
        }
    }

    protected override Size ArrangeOverride(Size finalSize)
    {
        try
        {
            FrameworkElement left = VisualMatrix.LeftFence;
            // A fence with zero width or height has no layout yet, so no handle is placed.
            if (left.ActualHeight == 0 || left.ActualWidth == 0)
            {
                return finalSize;
            }

            // Bottom-left anchor: the left fence's bottom edge raised by a quarter of the handle
            // thickness, in adorned-element coordinates.
            Point leftTop = left.TransformToAncestor(AdornedElement)
                .Transform(new Point(0, left.ActualHeight - Thickness / 4));

            FrameworkElement? right = VisualMatrix.RightFence;
            if (right.ActualHeight == 0 || right.ActualWidth == 0)
                return finalSize;

            // Right anchor: the right fence's top, moved left by half of the thickness plus the
            // bracket width so the bracket sits centred on the fence edge.
            Point rightBottom = right.TransformToAncestor(AdornedElement)
                .Transform(new Point(right.ActualWidth - (Thickness + _rightBracket.ActualWidth) / 2, 0));


            // While dragging, the down strip is centred on the mouse Y; otherwise it lies under
            // the fences, spanning from the left fence to the right anchor plus one thickness.
            if (DownDragger.IsDragging)
            {
                DownDragger.Arrange(new Rect(leftTop.X, Mouse.GetPosition(AdornedElement).Y - Thickness / 2,
                    rightBottom.X - leftTop.X + Thickness, Thickness));
            }
            else
            {
                DownDragger.Arrange(new Rect(leftTop.X, leftTop.Y,
                    rightBottom.X - leftTop.X + Thickness, Thickness));
            }

            // The right strip follows the mouse X while dragging and is as tall as the right
            // fence.
            if (RightDragger.IsDragging)
            {
                RightDragger.Arrange(new Rect(Mouse.GetPosition(AdornedElement).X - Thickness / 2, rightBottom.Y, Thickness,
                    right.ActualHeight));
            }
            else
            {
                RightDragger.Arrange(new Rect(rightBottom.X, rightBottom.Y, Thickness, right.ActualHeight));
            }

            // The corner square is centred on the mouse while dragging, otherwise placed where the
            // right anchor's X meets the bottom anchor's Y.
            if (DownRightDragger.IsDragging)
            {
                DownRightDragger.Arrange(new Rect(Mouse.GetPosition(AdornedElement) - new Vector(Thickness / 2, Thickness / 2),
                    new Vector(Thickness, Thickness)));
            }
            else
            {
                DownRightDragger.Arrange(new Rect(new Point(rightBottom.X, leftTop.Y), new Vector(Thickness, Thickness)));
            }
        }
        catch (InvalidOperationException)
        {
        }

        return finalSize;
    }

    /// <summary>
    /// Switching activation on or off is the same as setting IsEnabled.
    /// </summary>
    public bool CanActivate { get => IsEnabled; set => IsEnabled = value; }
}
