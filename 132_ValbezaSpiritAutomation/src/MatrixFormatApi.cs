/*
 * Wraps a matrix format for automation. Getters expose its size, offset, origin and display flags.
 * Setters send SetMatrixFormatFieldCommand, naming the target property as a string, and execute it
 * against the owning input element. Formats nested in single cells are wrapped in new instances
 * that share the same owner. Creating a nested format stores a clone straight into the nested
 * table without going through the command.
 */
using System;
using System.Windows;

using Valbeza.Controls.Core;

namespace Valbeza.SpiritAutomation
{
	public class MatrixFormatApi : IPrimeApi
	{
		private readonly MatrixFormat _matrixFormat;
		private readonly IInputElement _owner;

		public MatrixFormatApi(MatrixFormat matrixFormat, IInputElement owner)
		{
			_matrixFormat = matrixFormat;
			_owner = owner;
		}

		/// <summary>
		/// Rows go to Width and Columns to Height, so a matrix with 3 rows and 2 columns reads as
		/// Size(3, 2).
		/// </summary>
		[SerializableMember]
		public Size Size => new Size(_matrixFormat.Size.Rows, _matrixFormat.Size.Columns);

		/// <summary>
		/// Row maps to X and Column maps to Y in the returned Point.
		/// </summary>
		[SerializableMember]
		public Point Offset => new Point(_matrixFormat.Offset.Row, _matrixFormat.Offset.Column);

		[SerializableMember]
		public int Origin => _matrixFormat.Origin;

		/// <summary>
		/// Kept as an alias that returns ShowIndices.
		/// </summary>
		[Obsolete("ShowResultMatrixIndices has been deprecated. Please use ShowIndices instead.")]
		public bool ShowResultMatrixIndices => ShowIndices;

		[SerializableMember]
		public bool ShowIndices => _matrixFormat.ShowIndices;

		[SerializableMember]
		public bool CollapseNestedMatrices => _matrixFormat.CollapseNestedMatrices;

		public void SetSize(int rows, int columns)
		{
			// The property is named by the string "Size", and the TableSize carries both
			// dimensions in one value.
			MatrixFormat.SetMatrixFormatFieldCommand.Execute(
				new SetPropertyValueCommandParameter(_matrixFormat, "Size",
				 new TableSize
				 {
					 Rows = rows,
					 Columns = columns
				 }),
				 _owner);
		}

		public void SetOffset(int row, int column)
		{
			MatrixFormat.SetMatrixFormatFieldCommand.Execute(
				new SetPropertyValueCommandParameter(_matrixFormat, "Offset",
				new TableCoordinate { Row = row, Column = column }),
				_owner);
		}

		[Obsolete("SetShowResultMatrixIndices has been deprecated. Please use SetShowIndices instead.")]
		public void SetShowResultMatrixIndices(bool show) => SetShowIndices(show);

		public void SetShowIndices(bool show)
		{
			MatrixFormat.SetMatrixFormatFieldCommand.Execute(new SetPropertyValueCommandParameter(_matrixFormat, "ShowIndices", show), _owner);
		}

		public void SetCollapseNestedMatrices(bool collapse)
		{
			MatrixFormat.SetMatrixFormatFieldCommand.Execute(new SetPropertyValueCommandParameter(_matrixFormat, "CollapseNestedMatrices", collapse), _owner);
		}

		public MatrixFormatApi GetNestedFormat(int row, int column)
		{
			// Returns null when the cell has no nested format of its own.
			var nestedFormat = _matrixFormat.NestedMatrixFormats[row, column];
			return nestedFormat != null
				? new MatrixFormatApi(nestedFormat, _owner)
				: null;
		}

		public void CreateNewNestedFormat(int row, int column, MatrixFormatApi initialFormat)
		{
			// With no initial format, the new cell format starts as a clone of this matrix's
			// format; otherwise it starts as a clone of the given format.
			var newMatrixFormat = initialFormat == null
				? _matrixFormat.Clone()
				: initialFormat._matrixFormat.Clone();

			// Assigned directly, not through SetMatrixFormatFieldCommand as the setters above are.
			_matrixFormat.NestedMatrixFormats[row, column] = newMatrixFormat;
		}

		public object WrappedObject => _matrixFormat;
	}
}
