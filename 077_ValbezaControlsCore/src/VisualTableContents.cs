using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Valbeza.Controls.Core
{
	/// <summary>
	///    Holds UIElements, correctly separating them within a matrix.
	/// </summary>
	public class VisualTableContents : Panel
	{
		public VisualTableContents()
		{
		}

		/// <summary>
		///    A table laid out by the given manager (its columns, spacing and cell sizes).
		/// </summary>
		protected VisualTableContents(TableLayoutManager layoutManager)
		{
			_layoutManager = layoutManager;
		}

		/// <summary>
		///    A table laid out like another one, with a copy of its layout manager.
		/// </summary>
		protected VisualTableContents(VisualTableContents other)
		{
			_layoutManager = (TableLayoutManager)other._layoutManager?.Clone();
		}

		/// <summary>
		///    The total number of rows.
		/// </summary>
		public virtual int Rows
		{
			get
			{
				if (Columns != 0)
				{
					// Integer division drops a partial last row, so 7 cells in 3 columns give 2
					// rows.
					return CellCount / Columns;
				}
				// With no columns set there are no rows, which also avoids dividing by zero.
				return 0;
			}
		}

		/// <summary>
		///    The total number of columns.
		/// </summary>
		public int Columns
		{
			get
			{
				return _layoutManager.Columns;
			}

			set
			{
				_layoutManager.Columns = value;
			}
		}

		/// <summary>
		///    Specifies how columns should be aligned if their elements are of different sizes.
		/// </summary>
		public ColumnAlignments ColumnAlignment { get; set; }

		/// <summary>
		///    The space between columns (PaddingX in the layout manager), in DeviceIndependentPixels.
		/// </summary>
		public double ColumnSpacing
		{
			get { return _layoutManager.PaddingX; }
			set { _layoutManager.PaddingX = value; }
		}

		/// <summary>
		///    The space between rows (PaddingY in the layout manager), in DeviceIndependentPixels.
		/// </summary>
		public double RowSpacing
		{
			get { return _layoutManager.PaddingY; }
			set { _layoutManager.PaddingY = value; }
		}

		/// <summary>
		///		The margin to be applied around the entire table
		/// </summary>
		public Thickness Padding
		{
			get { return _layoutManager.Padding; }
			set { _layoutManager.Padding = value; }
		}

		/// <summary>
		///    The amount to add to the matrix baseline for positioning midpoint attached controls.
		/// </summary>
		public double BaselineToMidPointAdjustment
		{
			get { return _layoutManager.BaselineToMidPointAdjustment; }
			set { _layoutManager.BaselineToMidPointAdjustment = value; }
		}

		/// <summary>
		///    The baseline of the matrix.
		/// </summary>
		public double MatrixBaseline
		{
			get { return _layoutManager.MatrixBaseline; }
		}

		/// <summary>
		///    Returns the preferred height of the given row, based on the UIElement(s) in that row.
		/// </summary>
		/// <param name="row">The row to get preferred height for.</param>
		public double GetRowHeight(int row)
		{
			return _layoutManager.GetRowHeight(row);
		}

		/// <summary>
		///    Returns the preferred width of the given column, based on the UIElement(s) in that column.
		/// </summary>
		public double GetColumnWidth(int column)
		{
			return _layoutManager.GetColumnWidth(column);
		}

		/// <summary>
		///    Measures this panel by determining the best layout of the contained visuals.
		/// </summary>
		protected override Size MeasureOverride(Size availableSize)
		{
			var _metrics = new List<LayoutMetrics>(Children.Count);
			foreach (UIElement uiElement in GetChildrenInRowMajorOrder())
			{
				// Each child is measured with unlimited space so its natural size decides the
				// column widths and row heights, not the panel's available size.
				uiElement.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
				var baselinedVisual = uiElement as IBaselinedVisual;
				// Elements without a text baseline are aligned as if their baseline were at their
				// top.
				double baseline = baselinedVisual != null ? baselinedVisual.TextBaselineY : 0;
				_metrics.Add(new LayoutMetrics(uiElement.DesiredSize, baseline));
			}
			// The metrics list is filled in row-major order, so index i here must match cell i in
			// the layout manager.
			_layoutManager.Measure(_metrics, Children, ColumnAlignment);

			return _layoutManager.MatrixSize;
		}

		/// <summary>
		/// Subclasses may override this to reorder cells; measure and arrange both use it, so they
		/// stay in step.
		/// </summary>
		public virtual IEnumerable<UIElement> GetChildrenInRowMajorOrder()
		{
			foreach (UIElement element in Children)
			{
				yield return element;
			}
		}

		public virtual int CellCount
		{
			get { return Children.Count; }
		}

		/// <summary>
		///    Arranges this panel based on the best layout determined in measurement.
		/// </summary>
		protected override Size ArrangeOverride(Size finalSize)
		{
			// CellArrangements is indexed by the same row-major position that was used during
			// measurement, so a child added after the last measure has no arrangement yet.
			var contents = new List<UIElement>(GetChildrenInRowMajorOrder());
			for (int i = 0; i < contents.Count; i++)
			{
				Point arrangeLocation = _layoutManager.CellArrangements[i].Location;
				contents[i].Arrange(new Rect(arrangeLocation, _layoutManager.CellArrangements[i].Size));
			}

			return _layoutManager.MatrixSize;
		}

		protected readonly TableLayoutManager _layoutManager;
	}
}
