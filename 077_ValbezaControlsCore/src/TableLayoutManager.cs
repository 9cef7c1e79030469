namespace Valbeza.Controls.Core
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Used by classes to measure and arrange elements in a matrix coordinate-based table.
    /// </summary>
    public abstract class TableLayoutManager : ICloneable
    {
        #region Fields
        /// Number of display nodes to a matrix row.
        private int _columns;

        /// The width space between two display nodes.
        private double _paddingX;

        /// <summary>
        /// The height space between two display nodes.
        /// </summary>
        private double _paddingY;

        // The matrix baseline used to define the vertical alignment against other display nodes.
        private double _matrixBaseline;

        // The matrix baseline adjustment of the bounding box to its baseline along the y-axis.
        private double _baselineToMidPointAdjustment;

        // The matrix size. Should be updated when gets calculated for layout purposes
        private Size _matrixSize;

        // Track the height and baseline for a row. Height goes from top to bottom; baseline is somewhere in between.
        private struct RowMetric
        {
            /// <summary>
            /// RowBottom is filled during Measure, not here.
            /// </summary>
            public double RowHeight;
            public double RowBaseline;
            public double RowBottom;

            public RowMetric(double rowHeight, double rowBaseline)
            {
                this.RowHeight = rowHeight;
                this.RowBaseline = rowBaseline;
                this.RowBottom = 0;
            }
        }

        /// <summary>
        /// One entry per row; valid only after Measure.
        /// </summary>
        private RowMetric[] _rowMetrics;

        private double[] _columnWidths;

        /// The array that contains the size and baseline per node.
        protected IList<LayoutMetrics> _cellsInfo;

        private Thickness _padding;
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the TableLayoutManager class.
        /// </summary>
        protected TableLayoutManager()
        {
        }

        /// <summary>
        /// Initializes a new instance of the TableLayoutManager class.
        /// </summary>
        /// <param name="other">
        /// An instance to copy into this model.
        /// </param>
        protected TableLayoutManager(TableLayoutManager other)
        {
            // Arrays and the cell list are shared with the source, not copied, so later changes
            // through one instance show in the other.
            this._columns = other._columns;
            this._paddingX = other._paddingX;
            this._paddingY = other._paddingY;
            this._matrixBaseline = other._matrixBaseline;
            this._baselineToMidPointAdjustment = other._baselineToMidPointAdjustment;
            this._matrixSize = other._matrixSize;
            this._rowMetrics = other._rowMetrics;
            this._columnWidths = other._columnWidths;
            this._cellsInfo = other._cellsInfo;
            this._padding = other._padding;
            this.CellArrangements = new List<Rect>(other.CellArrangements);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the number of display nodes to a matrix row.
        /// </summary>
        public int Columns
        {
            get
            {
                return this._columns;
            }

            set
            {
                this._columns = value;
            }
        }

        /// <summary>
        /// Gets or sets the width space between two display nodes.
        /// </summary>
        public double PaddingX
        {
            get
            {
                return this._paddingX;
            }

            set
            {
                this._paddingX = value;
            }
        }

        /// <summary>
        /// Gets or sets the height space between two display nodes.
        /// </summary>
        public double PaddingY
        {
            get
            {
                return this._paddingY;
            }

            set
            {
                this._paddingY = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the outside spacing.
        /// </summary>
        public Thickness Padding
        {
            get
            {
                return this._padding;
            }

            set
            {
                this._padding = value;
            }
        }

        /// <summary>
        /// Gets the matrix baseline. It is used to define the vertical alignment against other display nodes.
        /// </summary>
        public double MatrixBaseline
        {
            get
            {
                return this._matrixBaseline;
            }
        }

        /// <summary>
        /// Gets the arrangement rectangles of each cell. The arrangement is determined during the measure phase.
        /// </summary>
        public IList<Rect> CellArrangements { get; private set; } = new List<Rect>();

        /// <summary>
        /// Gets or sets a value representing the bounding box vertical adjustment to its baseline.
        /// </summary>
        /// <remarks>If 0, the baseline is aligned to the midway between the 2 edges along the y axis.</remarks>
        public double BaselineToMidPointAdjustment
        {
            get
            {
                return this._baselineToMidPointAdjustment;
            }

            set
            {
                this._baselineToMidPointAdjustment = value;
            }
        }

        /// <summary>
        /// Gets the matrix size. It should be up-to-date to be used for matrix layout purposes.
        /// </summary>
        public Size MatrixSize
        {
            get
            {
                return this._matrixSize;
            }
        }
        #endregion

        /// <summary>
        /// Returns the top left position of the display node name.
        /// </summary>
        /// <param name="cellIndex">
        /// The index to the name.
        /// </param>
        public Point TopLeftCellPointFromIndex(int cellIndex)
        {
            var point = this.CellArrangements[cellIndex].TopLeft;
            return point;
        }

        /// <summary>
        /// Uses the cell's own size, not the column width, so right and bottom edges follow the
        /// content even in Stretch layout.
        /// </summary>
        public Point BottomRightCellPointFromIndex(int cellIndex)
        {
            var point = this.TopLeftCellPointFromIndex(cellIndex);
            point.X += this._cellsInfo[cellIndex].OverallSize.Width;
            point.Y += this._cellsInfo[cellIndex].OverallSize.Height;
            return point;
        }

        public Point TopRightCellPointFromIndex(int cellIndex)
        {
            var point = this.TopLeftCellPointFromIndex(cellIndex);
            point.X += this._cellsInfo[cellIndex].OverallSize.Width;
            return point;
        }

        public Point BottomLeftCellPointFromIndex(int cellIndex)
        {
            var point = this.TopLeftCellPointFromIndex(cellIndex);
            point.Y += this._cellsInfo[cellIndex].OverallSize.Height;
            return point;
        }

        public double TopFromCellIndex(int cellIndex)
        {
            return this.TopLeftCellPointFromIndex(cellIndex).Y;
        }

        public double LeftFromCellIndex(int cellIndex)
        {
            return this.TopLeftCellPointFromIndex(cellIndex).X;
        }

        public double RightFromCellIndex(int cellIndex)
        {
            return this.TopRightCellPointFromIndex(cellIndex).X;
        }

        public double BottomFromCellIndex(int cellIndex)
        {
            return this.BottomRightCellPointFromIndex(cellIndex).Y;
        }

        public double GetMinLeftFromColumn(int columnIndex, int cellIndexA, int cellIndexB)
        {
            return this.SearchOnColumn(columnIndex, cellIndexA, cellIndexB, double.MaxValue, this.MinLeft);
        }

        public double GetMaxRightFromColumn(int columnIndex, int cellIndexA, int cellIndexB)
        {
            // Starts at 0, so a range with all rights negative still yields 0.
            return this.SearchOnColumn(columnIndex, cellIndexA, cellIndexB, 0, this.MaxRight);
        }

        /// <summary>
        /// Scans every row between the rows of the two cells, in one column; both MaxRight and
        /// MinLeft follow this pattern.
        /// </summary>
        private double SearchOnColumn(int columnIndex, int cellIndexA, int cellIndexB, double currentCandidate, Func<int, int, double, double> nextCandidate)
        {
            RowColumnHelper helper = new RowColumnHelper(this.Columns);
            int lastRow, firstRow;
            helper.GetRowIndices(cellIndexA, cellIndexB, out firstRow, out lastRow);

            for (int i = firstRow; i <= lastRow; i++)
            {
                currentCandidate = nextCandidate(i, columnIndex, currentCandidate);
            }

            return currentCandidate;
        }

        private double MaxRight(int rowIndex, int columnIndex, double maxRight)
        {
            RowColumnHelper helper = new RowColumnHelper(this.Columns);
            return Math.Max(maxRight, this.RightFromCellIndex(helper.IndexFromRowColumn(rowIndex, columnIndex)));
        }

        private double MaxBottom(int rowIndex, int columnIndex, double maxBottom)
        {
            RowColumnHelper helper = new RowColumnHelper(this.Columns);
            return Math.Max(maxBottom, this.BottomFromCellIndex(helper.IndexFromRowColumn(rowIndex, columnIndex)));
        }

        private double MinLeft(int rowIndex, int columnIndex, double minLeft)
        {
            RowColumnHelper helper = new RowColumnHelper(this.Columns);
            return Math.Min(minLeft, this.LeftFromCellIndex(helper.IndexFromRowColumn(rowIndex, columnIndex)));
        }

        private double MinTop(int rowIndex, int columnIndex, double minTop)
        {
            RowColumnHelper helper = new RowColumnHelper(this.Columns);
            return Math.Min(minTop, this.TopFromCellIndex(helper.IndexFromRowColumn(rowIndex, columnIndex)));
        }

        public double GetMinTopFromRow(int rowIndex, int cellIndexA, int cellIndexB)
        {
            return this.SearchOnRow(rowIndex, cellIndexA, cellIndexB, double.MaxValue, this.MinTop);
        }

        public double GetMaxBottomFromRow(int rowIndex, int cellIndexA, int cellIndexB)
        {
            // Starts at 0, the same floor as the max-right search.
            return this.SearchOnRow(rowIndex, cellIndexA, cellIndexB, 0, this.MaxBottom);
        }

        private double SearchOnRow(int rowIndex, int cellIndexA, int cellIndexB, double currentCandidate, Func<int, int, double, double> nextCandidate)
        {
            RowColumnHelper helper = new RowColumnHelper(this.Columns);
            int lastColumn, firstColumn;
            helper.GetColumnsIndices(cellIndexA, cellIndexB, out firstColumn, out lastColumn);

            for (int i = firstColumn; i <= lastColumn; i++)
            {
                currentCandidate = nextCandidate(rowIndex, i, currentCandidate);
            }

            return currentCandidate;
        }
        /// <summary>
        /// Returns the index to the cell containing the specified point.
        /// </summary>
        /// <param name="point">
        /// A specified point within a cell.
        /// </param>
        /// <returns>
        /// The index to a cell.
        /// </returns>
        public int CellIndexFromPoint(Point point)
        {
            // Points past the last row or column fall into the last one.
            int numberOfRows = this._rowMetrics.Length - 1;
            int numberOfColumns = this.Columns - 1;

            double acumulatedWidth = this.Padding.Left;
            for (int column = 0; column < this.Columns; column++)
            {
                // Each column owns half the gap on either side, so a point in a gap maps to the
                // nearer column; e.g. widths 20,30 with PaddingX 10 and left padding 0 split at
                // x=25.
                acumulatedWidth += this._columnWidths[column] + (this.PaddingX / 2);
                if (point.X < acumulatedWidth)
                {
                    numberOfColumns = column;
                    break;
                }

                acumulatedWidth += this.PaddingX / 2;
            }

            double acumulatedHeight = this.Padding.Top;
            for (int row = 0; row < this._rowMetrics.Length; row++)
            {
                acumulatedHeight += this._rowMetrics[row].RowHeight + (this.PaddingY / 2);
                if (point.Y < acumulatedHeight)
                {
                    numberOfRows = row;
                    break;
                }

                acumulatedHeight += this.PaddingY / 2;
            }

            // The index can exceed the cell count when the last row is short.
            return (numberOfRows * this.Columns) + numberOfColumns;
        }

        /// <summary>
        /// Result matrices align on the decimal point; others centre each cell.
        /// </summary>
        public void Measure(bool isResultMatrix, params LayoutMetrics[] cells)
        {
            this.Measure(cells, null, isResultMatrix ? ColumnAlignments.DecimalPointAlign : ColumnAlignments.CenterAlign);
        }

        /// <summary>
        /// Measure and arrange the elements.
        /// </summary>
        /// <param name="cellsInfo">The node size and baseline details.</param>
        /// <param name="cellsContent">The nodes that are the cells content (may be null if not needed for measuring, e.g. MatrixResultBase.OnRender cannot access the cell child elements as they contain Drawing objects rather than FrameworkElements).</param>
        /// <param name="alignment">Dictact how each column must be aligned when DecimalPointAlign is selected, the elements should be result matrix elements.</param>
        public void Measure(IList<LayoutMetrics> cellsInfo, UIElementCollection cellsContent, ColumnAlignments alignment)
        {
            this._cellsInfo = cellsInfo;
            this.Measure(cellsContent, alignment);
        }

        /// <summary>
        /// Needs cell info from an earlier Measure call; recomputes row and column metrics and the
        /// arrangements each time.
        /// </summary>
        public void Measure(UIElementCollection cellsContent, ColumnAlignments alignment)
        {
            DebugTools.AssertNotNull(this._cellsInfo);
            this.CellArrangements = new List<Rect>();
            // Rounds up so a partial last row counts; e.g. 7 cells in 3 columns give 3 rows.
            int rows = (int)Math.Ceiling((double)this._cellsInfo.Count / this.Columns);
            var maxMatrixWidth = this.CalculateRowAndColumnMetrics(rows, this._cellsInfo, cellsContent, alignment == ColumnAlignments.DecimalPointAlign);

            double y = this.Padding.Top;
            for (int row = 0; row < rows; row++)
            {
                double x = this.Padding.Left;

                var rowMetric = this._rowMetrics[row];
                var newRowPosition = y + rowMetric.RowHeight;
                rowMetric.RowBottom = newRowPosition;
                // RowMetric is a struct, so the changed copy must be stored back.
                this._rowMetrics[row] = rowMetric;
                for (int column = 0; column < this.Columns; column++)
                {
                    var columnWidth = this._columnWidths[column];

                    var cellIndex = (row * this.Columns) + column;
                    if (cellIndex >= this._cellsInfo.Count)
                    {
                        break; // Column is too far right and is empty
                    }

                    // Shifts each cell down so its baseline meets the row baseline.
                    var itemOffset = rowMetric.RowBaseline - this._cellsInfo[cellIndex].Baseline;
                    double columnOffset;

                    // Cells with ItegralTextWidth -1 have no decimal split and fall back to the
                    // other alignments.
                    if (alignment == ColumnAlignments.DecimalPointAlign && this._cellsInfo[cellIndex].ItegralTextWidth != -1)
                    {
                        var emptyO = 0d;
                        var maxFractional = maxMatrixWidth[column].MaxFractional;
                        var maxIntegral = maxMatrixWidth[column].MaxIntegral;
                        var maxCell = maxMatrixWidth[column].MaxVisualNode;
                        // When the widest cell is wider than integral plus fractional parts, the
                        // aligned block is centred; e.g. max cell 50, integral 20, fractional 10
                        // adds 10.
                        if (maxCell > maxIntegral + maxFractional)
                        {
                            emptyO = (maxCell - (maxIntegral + maxFractional)) / 2;
                        }

                        // Pads the integral part so decimal points line up; a cell with integral
                        // width 12 under max 20 moves 8 right.
                        columnOffset = emptyO + maxIntegral - this._cellsInfo[cellIndex].ItegralTextWidth;
                    }
                    else if (alignment == ColumnAlignments.LeftAlign || alignment == ColumnAlignments.Stretch)
                    {
                        columnOffset = 0;
                    }
                    else if (alignment == ColumnAlignments.RightAlign)
                    {
                        columnOffset = columnWidth - this._cellsInfo[cellIndex].OverallSize.Width;
                    }
                    else
                    {
                        columnOffset = (columnWidth - this._cellsInfo[cellIndex].OverallSize.Width) / 2;
                    }

                    var origin = new Point(x + columnOffset, y + itemOffset);
                    var cellSize = alignment != ColumnAlignments.Stretch ? this._cellsInfo[cellIndex].OverallSize :
                        new Size(columnWidth, this._cellsInfo[cellIndex].OverallSize.Height);

                    this.CellArrangements.Add(new Rect(origin, cellSize));

                    x += columnWidth + this._paddingX;
                }

                y += rowMetric.RowHeight + this._paddingY;
            }

            // Gaps are only between columns and rows, so n of them give n-1 gaps.
            var acumulatedXPadding = this._columnWidths.Length > 0 ? (this._columnWidths.Length - 1) * this.PaddingX : 0;
            var acumulatedYPadding = this._rowMetrics.Length > 0 ? (this._rowMetrics.Length - 1) * this.PaddingY : 0;

            this._matrixSize = new Size(
                this._columnWidths.Sum() + acumulatedXPadding + this.Padding.Left + this.Padding.Right,
                this._rowMetrics.Sum(row => row.RowHeight) + acumulatedYPadding + this.Padding.Top + this.Padding.Bottom);
            // Baseline sits at mid-height plus the adjustment; e.g. height 40 and adjustment 3
            // give 23.
            this._matrixBaseline = (this._matrixSize.Height / 2) + this._baselineToMidPointAdjustment;
        }

        protected abstract MaxMatrixWidth[] CalcMaxDecimalPerColumn(IList<LayoutMetrics> cellsInfo, UIElementCollection cellsContent, int rows);

        /// <summary>
        /// Row height is the highest above-baseline part plus the deepest below-baseline part, so
        /// cells of different baselines fit together.
        /// </summary>
        private MaxMatrixWidth[] CalculateRowAndColumnMetrics(int rows, IList<LayoutMetrics> cellsInfo, UIElementCollection cellsContent, bool isResultMatrix)
        {
            this._rowMetrics = new RowMetric[rows];
            this._columnWidths = new double[this.Columns];

            var maxMatrixWidthPerColumn = new MaxMatrixWidth[this.Columns];
            if (isResultMatrix)
            {
                // Per-column integral, fractional and widest-cell widths are only computed for
                // result matrices.
                maxMatrixWidthPerColumn = this.CalcMaxDecimalPerColumn(cellsInfo, cellsContent, rows);
            }

            for (int row = 0; row < rows; row++)
            {
                double rowBaseline = 0;
                double rowUnderBaselineArea = 0;
                for (int column = 0; column < this.Columns; column++)
                {
                    var cellIndex = (row * this.Columns) + column;
                    if (cellIndex >= cellsInfo.Count)
                    {
                        break; // Column is too far right and is empty
                    }

                    var cellInfo = cellsInfo[cellIndex];
                    rowBaseline = Math.Max(rowBaseline, cellInfo.Baseline);

                    var pointUnderBaseline = cellInfo.OverallSize.Height - cellInfo.Baseline;
                    rowUnderBaselineArea = Math.Max(rowUnderBaselineArea, pointUnderBaseline);
                    
                    if (isResultMatrix && cellInfo.ItegralTextWidth != -1)
                    {
                        // Widens the column by the space a shorter integral part needs to align on
                        // the decimal point.
                        var restDif = maxMatrixWidthPerColumn[column].MaxIntegral - cellsInfo[cellIndex].ItegralTextWidth;
                        this._columnWidths[column] = Math.Max(this._columnWidths[column], cellInfo.OverallSize.Width + restDif);
                    }
                    else
                    {
                        this._columnWidths[column] = Math.Max(this._columnWidths[column], cellInfo.OverallSize.Width);
                    }
                }

                double rowHeight = rowBaseline + rowUnderBaselineArea;
                this._rowMetrics[row] = new RowMetric(rowHeight, rowBaseline);
            }

            return maxMatrixWidthPerColumn;
        }

        public double GetRowBottom(int rowIndex)
        {
            return this._rowMetrics[rowIndex].RowBottom;
        }

        public double GetRowHeight(int rowIndex)
        {
            return this._rowMetrics[rowIndex].RowHeight;
        }

        public double GetColumnWidth(int columnIndex)
        {
            return this._columnWidths[columnIndex];
        }

        public abstract object Clone();
    }

    /// <summary>
    /// The metrics of an item within a table layout.
    /// </summary>
    public struct LayoutMetrics
    {
        /// <summary>The width and height of the item.</summary>
        public Size OverallSize;
        
        /// <summary>The baseline of the item.</summary>
        public double Baseline;

        /// <summary>
        /// -1 means the cell has no integral text width and is not decimal aligned.
        /// </summary>
        public double ItegralTextWidth;

        public LayoutMetrics(Size overallSize, double baseline)
        {
            this.OverallSize = overallSize;
            this.Baseline = baseline;
            this.ItegralTextWidth = -1;
        }
    }

    public struct MaxMatrixWidth
    {
        public double MaxIntegral;
        public double MaxFractional;
        public double MaxVisualNode;

        public MaxMatrixWidth(double maxIntegral, double maxFractional, double maxVisualNode)
        {
            MaxIntegral = maxIntegral;
            MaxFractional = maxFractional;
            MaxVisualNode = maxVisualNode;
        }
    }
}
