using Valbeza.Controls.Core;
using Valbeza.Controls.Internal;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Valbeza.Controls.Internal
{
    class VisualMatrixContents : VisualTableContents
    {
        #region General Constants

        /// <summary>
        /// This is static and public, so changing it affects the row spacing of every matrix
        /// created afterwards.
        /// </summary>
        public static double GeneralRowSpacing = 1;
       #endregion

        public VisualMatrixContents()
            : base(new MatrixLayoutManager())
        {
            Columns = 10;
            ColumnSpacing = 8;
            RowSpacing = GeneralRowSpacing;
            Padding = new Thickness(2, 0, 2, 0);
			ColumnAlignment = ColumnAlignments.CenterAlign;
		}

        internal VisualMathNode CellFromPoint(Point p)
        {
            //Find the index of the element clicked on:
            int selectedIndex = _layoutManager.CellIndexFromPoint(p);

            // The cast assumes the index points at a VisualMathNode child. If it does not, the
            // cast throws.
            return (VisualMathNode)(object)Children[selectedIndex];
        }
    }

    class MatrixLayoutManager : TableLayoutManager
    {
        #region Constructors

        public MatrixLayoutManager()
            : base()
        {
        }

        private MatrixLayoutManager(MatrixLayoutManager other)
            : base(other)
        {
        }

        #endregion Constructors


        #region Auxiliary functions

        public override Object Clone()
        {
            // Copies the state through the private copy constructor so the clone is a
            // MatrixLayoutManager and keeps the decimal-alignment override.
            return new MatrixLayoutManager(this);
        }

        /// <summary>
        /// Calculates the widths of integral and fractional parts of all cells
        /// in all columns, find maximal values for every column, and return it
        /// in output array of size [Columns]
        /// </summary>
        protected override MaxMatrixWidth[] CalcMaxDecimalPerColumn(IList<LayoutMetrics> cellsInfo, 
            UIElementCollection cellsContent, 
            int rows)
        {
            VisualMathNode visualMathNodeCell;
            LayoutMetrics cellLocation;

            VisualTextNode textNode;
            MaxMatrixWidth[] maxValueInEachColumn;

            // The array starts zeroed, so every column maximum begins at 0, and a column with no
            // content keeps all three widths at 0.
            maxValueInEachColumn = new MaxMatrixWidth[Columns];
            
            //Now for each column .
            for (int columnIndex = 0; columnIndex < Columns; ++columnIndex)
            {
                // we calculate integral and fractional sizes
                // only in case that it is one Text node,
                // like 32.234 which is sequence of digits and one dot.
                //For each row find the corresponding cell.
                for (int rowIndex = 0; rowIndex < rows; ++rowIndex)
                {
                    // Cells are stored row by row, so the cell at row r, column c is at r *
                    // Columns + c. With 10 columns, row 2, column 3 is index 23.
                    int PrevIndexOfcell = (rowIndex * Columns + columnIndex);

                    //It could be that there is no element in the cell (VisualMathNode)for example if empty cell is at the end of matrix.
                    visualMathNodeCell = cellsContent[PrevIndexOfcell] as VisualMathNode;

                    if (visualMathNodeCell != null)
                    {
                        double visualLinearOperatorWidth;
                        //now check if matrixcell is VisualBinaryOperatorNode
                        if (visualMathNodeCell is VisualBinaryOperatorNode)
                        {
                            //if this is matrixCell is VisualBinaryOperatorNode,
                            //drill visualBinaryChild down to child cell.
                            //here only left child is concerned
                            textNode = ExtractVisualTextWidth(
                                (((visualMathNodeCell as VisualBinaryOperatorNode)[0] as VisualMathNode)), 
                                out visualLinearOperatorWidth);
                        }
                        else
                        {
                            textNode = ExtractVisualTextWidth(
                                visualMathNodeCell, 
                                out visualLinearOperatorWidth);
                        }

                        //... and update calculated values inside 
                        cellLocation = cellsInfo[PrevIndexOfcell];

                        //If the data inside the cell is just a text, calculate it.
                        if (textNode != null)
                        {
                            //--calculate integral / fractional according
                            //to position of the decimal
                            string sIntegral = textNode.Text;
                            
                            // we reached a dot ("." or "123.45"), so the digits
                            // that we seen so far are integral
                            if (textNode.Text.Contains("."))
                                sIntegral = textNode.Text.Substring(0, textNode.Text.IndexOf("."));

                            //evaluate the width of integral 
                            FormattedText formattedText = new FormattedText(sIntegral,
                                System.Globalization.CultureInfo.CurrentUICulture,
                                System.Windows.FlowDirection.LeftToRight,
                                visualMathNodeCell.Font.FontTypeface,
                                visualMathNodeCell.Font.FontSize, Brushes.Black);
                            // Width of the digits before the first "." plus the width of a leading
                            // linear unary operator, if one was found. For example, "-12.5"
                            // measures the minus sign and "12". A value with no dot counts
                            // entirely as integral.
                            cellLocation.ItegralTextWidth = formattedText.Width + visualLinearOperatorWidth;

                            //store the updated cell metrics.
                            cellsInfo[PrevIndexOfcell] = cellLocation;

                            //Update the maximum sizes of integral and fractional parts
                            maxValueInEachColumn[columnIndex].MaxIntegral = Math.Max(maxValueInEachColumn[columnIndex].MaxIntegral,
                                                       cellLocation.ItegralTextWidth);

                            // The fractional part is whatever the whole cell is wider than its
                            // integral part, so it includes the dot, the decimals and any trailing
                            // content. For a 40-wide cell whose integral part is 25, this is 15.
                            maxValueInEachColumn[columnIndex].MaxFractional = Math.Max(maxValueInEachColumn[columnIndex].MaxFractional,
                                                       cellLocation.OverallSize.Width - cellLocation.ItegralTextWidth);
                        }
                        else
                        {
                            // Cells that are not plain numbers cannot be split at a decimal point,
                            // so only their whole width counts toward the column.
                            maxValueInEachColumn[columnIndex].MaxVisualNode = Math.Max(maxValueInEachColumn[columnIndex].MaxVisualNode, cellLocation.OverallSize.Width);
                        }
                    }
                }
            }
            return maxValueInEachColumn;
        }

        /// <summary>
        /// Returns the text node only when the cell is a text node or a linear unary node whose
        /// child is a text node; otherwise it returns null. The out width is 0 unless a unary
        /// operator was stripped.
        /// </summary>
        private static VisualTextNode ExtractVisualTextWidth(VisualMathNode visualMathNodeCell, out double visualLinearOperatorWidth)
        {
            if (visualMathNodeCell is VisualLinearUnaryNode)
            {
                VisualLinearUnaryNode child = visualMathNodeCell as VisualLinearUnaryNode;
                VisualSymbolNode visualLinearOperator = (VisualSymbolNode)child.Operator;

                // Uses the operator's DesiredSize, so its width is only meaningful after the
                // operator has been measured.
                visualLinearOperatorWidth = visualLinearOperator.DesiredSize.Width;
                return child.Child as VisualTextNode;
            }

            visualLinearOperatorWidth = 0;
            return visualMathNodeCell as VisualTextNode;
        }
        #endregion Auxiliary functions
    }
}
