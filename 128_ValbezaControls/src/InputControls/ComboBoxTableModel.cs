using System;
using System.Collections.Generic;
using System.Linq;
using Valbeza.EquationEditor.Tree;
using Valbeza.EquationEditor.View;
using Valbeza.Controls.InputControls.EditableComboBox.UserInterface;

namespace Valbeza.Controls.InputControls
{
    /// <summary>
    /// The <see cref="ComboBoxTableModel"/> class manages the ComboBox table data
    /// The ComboBox table holds N rows. The first row contains the values units, and the remaining rows contain values.
    /// </summary>
    public partial class ComboBoxTableModel : IComboBoxTableModel
    {
        //-----------------------------------------------------------------
        #region Fields

        private int _columns;
        /// <summary>
        /// Index into AllRows, so 0 is the top row and 1 is the first name values row.
        /// </summary>
        private int _selectedRowIndex;
        private readonly ComboBoxTopRow _topRow;
        private readonly List<NameValuesRow> _nameValuesRows;

        #endregion

        //-----------------------------------------------------------------
        #region C'Tor
        public ComboBoxTableModel()
            : this(2, 2)
        {
        }

        // Create a new TableModel with the given number of rows and columns.
        private ComboBoxTableModel(int rows, int columns)
        {
            // If the assert fails, the fields stay unset and _topRow and _nameValuesRows remain
            // null.
            if (DebugTools.DevAssert(rows >= 2 && columns >= 2).Failed)
                return;

            Columns = columns;
            _topRow = new ComboBoxTopRow(Columns);
            _nameValuesRows = new List<NameValuesRow>(rows);
            // Starts at 1 because row 0 is the top row, so 2 rows give a single name values row
            // whose cells carry row index 1.
            for (int i = 1; i < rows; i++)
            {
                _nameValuesRows.Add(new NameValuesRow(i, Columns));
            }
        }
        #endregion

        //-----------------------------------------------------------------
        #region IReadonlyComboBoxTableModel Interface

        /// <summary>
        /// Number of rows in the table, including the top row, so minimum value is 2.
        /// </summary>
        public int Rows => _nameValuesRows.Count + 1;

        /// <summary>
        /// Number of values per row. Minimum value is 2.
        /// </summary>
        public int Columns
        {
            get => _columns;
            private set
            {
                if (DebugTools.DevAssert(value > 0).Passed)
                    _columns = value;
            }
        }

        /// <summary>
        /// The table title LHS of the first row.
        /// </summary>
        public string TableTitle
        {
            get => _topRow.TableTitleCell.Text;
            private set
            {
                if (DebugTools.AssertNotNull(_topRow.TableTitleCell).Passed)
                    _topRow.TableTitleCell.Text = value;
            }
        }

        /// <summary>
        /// The Zero based index of the currently selected row.
        /// </summary>
        public int SelectedTableRowIndex
        {
            get => _selectedRowIndex;
            set
            {
                if (value != _selectedRowIndex)
                    if (DebugTools.DevAssert(0 <= value && value < Rows).Passed)
                        _selectedRowIndex = value;
            }
        }

        /// <summary>
        /// The Zero based index of the currently selected name values row, never less than 0.
        /// </summary>
        public int SelectedNameValuesRowIndex
        {
            // Table row 0 is the top row, so it maps to name values row 0 rather than to -1.
            get => Math.Max(SelectedTableRowIndex - 1, 0);
            set => SelectedTableRowIndex = value + 1;
        }

        /// <summary>
        /// The top row comes first, so a position in this sequence equals the table row index used
        /// by the cells.
        /// </summary>
        public IEnumerable<ComboBoxRow> AllRows => Enumerable.Concat(_topRow.Yield<ComboBoxRow>(), _nameValuesRows);

        public IEnumerable<IReadonlyCellData> UnitsForValueColumns => _topRow.UnitCells;
        public IEnumerable<INameValuesRow> NameValuesRows => _nameValuesRows;

        public IEnumerable<IReadonlyCellData> GetColumnCells(int columnIndex)
        {
            if (DebugTools.DevAssert(0 <= columnIndex && columnIndex < Columns).Failed)
                return Enumerable.Empty<IReadonlyCellData>();

            var cells = AllRows.Select(row => row.GetCellAt(columnIndex));
            return cells;
        }

        /// <summary>
        /// Returns the cell data interface at the specified row and column indices.
        /// Should always contain the right objects, no matter how many rows and columns the table has right now.
        /// </summary>
        /// <returns>The cell information about the cell at the specified row and column.
        /// Note that valid own cells are never empty, even when their text property is empty.</returns>
        IReadonlyCellData IComboBoxTableModel.GetCellAt(int rowIdx, int colIdx) => GetCellAt(rowIdx, colIdx);

        private ICellData GetCellAt(int rowIdx, int colIdx)
        {
            if (DebugTools.DevAssert(0 <= rowIdx && rowIdx < Rows && 0 <= colIdx && colIdx < Columns).Failed)
                return null;

            // Name values rows are stored without the top row, so table row r sits at list index r
            // - 1.
            return rowIdx == 0 ? _topRow.GetCellAt(colIdx) : _nameValuesRows[rowIdx - 1].GetCellAt(colIdx);
        }
        #endregion

        //-----------------------------------------------------------------
        #region IComboBoxTableModel Interface

        /// <summary>
        /// Update the table model with the current data
        /// </summary>
        public void UpdateComboBoxTable(IComboBoxInputControlDataAdapter data)
        {
            if (DebugTools.AssertNotNull(data).Failed || DebugTools.AssertNotNull(AllRows).Failed)
                return;

            var dataRowsList = data.GroupByRows;
            int newRows = dataRowsList.Count + 1;
            // The extra column is the title or name column at index 0; the units fill columns 1
            // onward.
            int newColumns = data.Units.Count + 1;
            if (DebugTools.DevAssert(newRows >= 2 && newColumns >= 2).Failed)
                return;

            // Resizing has to come first: the fills below index data.Units and dataRowsList by the
            // row's own cell position and would go out of range on a smaller table.
            UpdateTableSize(newRows, newColumns);

            TableTitle = data.TableTitle;
            _topRow.UnitCells.EachWithIndex((idx, cell) => cell.Text = data.Units[idx]);
            _nameValuesRows.EachWithIndex((rowIndex, row) =>
            {
                row.NameCell.Text = dataRowsList[rowIndex].Item1;
                row.ValueCells.EachWithIndex((columnIndex, cell) => cell.Text = dataRowsList[rowIndex].Item2[columnIndex]);
            });

            // Passing the name values index sets table row index SelectedValueRow + 1.
            SelectedNameValuesRowIndex = data.SelectedValueRow;

            // The full validation walks every cell, so it runs only in debug builds.
            if (DebugTools.IsDebug)
                DebugTools.DevAssert(IsValid());
        }

        private bool IsValid()
        {
            return (Rows >= 2)
                   && (Columns >= 2)
                   && 0 <= SelectedTableRowIndex && SelectedTableRowIndex < Rows
                   && AllRows.All(row => row.CellCount == Columns)
                   && AreCellPositionsValid();
        }

        private bool AreCellPositionsValid()
        {
            var rowIdx = 0;
            foreach (var row in AllRows)
            {
                // The row position is handed on so each row can check the row index stored in its
                // cells.
                if (!row.IsValid(rowIdx++))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Inserts a new row by increasing the table size and inserting empty cells next to the supplied index
        /// </summary>
        public IEnumerable<ICellData> InsertRow(int rowIndex, Direction direction)
        {
            if (DebugTools.DevAssert(0 <= rowIndex && rowIndex < Rows).Failed)
                return Enumerable.Empty<ICellData>();
            // Inserting above row 0 would place a name values row ahead of the top row.
            if (DebugTools.DevAssert(direction != Direction.Up || rowIndex != 0).Failed)
                return Enumerable.Empty<ICellData>();
            DebugTools.DevAssert(direction == Direction.Up || direction == Direction.Down);

            // Down puts the new row right after rowIndex; Up takes rowIndex's place. For example,
            // Down at table row 2 gives table row 3, stored at list index 2.
            var targetPositionIdx = rowIndex + (direction == Direction.Down ? 1 : 0);
            var row = new NameValuesRow(targetPositionIdx, Columns);
            _nameValuesRows.Insert(targetPositionIdx-1, row);

            // targetPositionIdx is one past the list index of the new row, so the new row is
            // skipped and only the rows pushed down get Row + 1.
            UpdateCellsPositionForShiftedNameValuesRows(targetPositionIdx, cell => cell.Row += 1);
            return row.AllCells;
        }

        public bool CanRemoveRow(int rowIndex)
        {
            // Row 0 is never removable, and at least one name values row must remain.
            return 0 < rowIndex && rowIndex < Rows && Rows > 2;
        }

        /// <summary>
        /// Remove the specified name values row and decrease the table size, only name values rows can be deleted
        /// </summary>
        public bool RemoveRow(int index)
        {
            if (DebugTools.DevAssert(CanRemoveRow(index)).Failed)
                return false;

            int nvIndex = index - 1;
            _nameValuesRows.RemoveAt(nvIndex);
            // After RemoveAt, the rows from nvIndex onward are the ones that moved up, so each of
            // their cells gets Row - 1.
            UpdateCellsPositionForShiftedNameValuesRows(nvIndex, cell => cell.Row -= 1);
            if (_selectedRowIndex >= Rows)
                _selectedRowIndex = Rows - 1;
            return true;
        }

        private void UpdateCellsPositionForShiftedNameValuesRows(int numOfUnchangedRows, Action<ICellData> updateCellPosition)
        {
            _nameValuesRows.Skip(numOfUnchangedRows)
                .Each(row => row.AllCells.Each(updateCellPosition));
        }


        /// <summary>
        /// Inserts a new column by increasing the table size and inserting empty cells next to the supplied index
        /// </summary>
        public IEnumerable<ICellData> InsertColumn(int columnIndex, Direction direction)
        {
            if (DebugTools.DevAssert(0 <= columnIndex && columnIndex < Columns).Failed)
                return Enumerable.Empty<ICellData>();
            if (DebugTools.DevAssert(direction != Direction.Backward || columnIndex != 0).Failed)
                return Enumerable.Empty<ICellData>();
            DebugTools.DevAssert(direction == Direction.Forward || direction == Direction.Backward);

            // Forward inserts after columnIndex; Backward takes its place. Column 0 cannot be
            // preceded because it holds the title and names.
            var targetPositionIdx = columnIndex + (direction == Direction.Forward ? 1 : 0);
            var newColumnCells = new List<ICellData>(Rows);

            int row = 0;
            foreach (var rowInTable in AllRows)
            {
                // Each new cell is created with the row index of the row it is added to.
                var newCell = new CellData(string.Empty, row, targetPositionIdx);
                newColumnCells.Add(newCell);
                rowInTable.InsertCell(targetPositionIdx, newCell);

                // Cells after the inserted one moved right, so their Column is raised; the new
                // cell already holds its final column.
                UpdateShiftedCellsColumnPosition(rowInTable.AllCells, targetPositionIdx + 1, cell => cell.Column += 1);
                row++;
            }

            // Increased only after every row has its new cell, so Columns and each row's CellCount
            // match again.
            Columns++;
            return newColumnCells;
        }

        public bool CanRemoveColumn(int columnIndex)
        {
            // Column 0, the title and name column, can never be removed, and at least one value
            // column must remain.
            return 0 < columnIndex && columnIndex < Columns && Columns > 2;
        }

        /// <summary>
        /// Remove the specified column and decrease the table size.
        /// </summary>
        public bool RemoveColumn(int index)
        {
            if (DebugTools.DevAssert(CanRemoveColumn(index)).Failed)
                return false;

            foreach (var row in AllRows)
            {
                row.RemoveCellAt(index);
                // After removal the cell formerly at index + 1 sits at index, so every cell from
                // index onward gets Column - 1.
                UpdateShiftedCellsColumnPosition(row.AllCells, index, cell => cell.Column -= 1);
            }

            Columns--;
            return true;
        }

        private void UpdateShiftedCellsColumnPosition(IEnumerable<ICellData> rowCells, int numOfUnchangedColumns, Action<ICellData> updateCellColumnPosition)
        {
            rowCells.Skip(numOfUnchangedColumns).Each(updateCellColumnPosition);
        }

        public void ClearSelectedCellsContent(DiscreteRect range)
        {
            CellsInRange(range).Each(cell => cell.Clear());
        }

        public bool AreAllSelectedCellsEmpty(DiscreteRect range)
        {
            return CellsInRange(range).All(cell => cell.IsEmpty());
        }

        public void UpdateCellsInRangeValues(DiscreteRect range, IList<string> viewStrings)
        {
            var cells = CellsInRange(range).ToList();
            if (DebugTools.DevAssert(viewStrings != null && cells.Count == viewStrings.Count).Failed)
                return;

            for (var i = 0; i < viewStrings.Count; i++)
            {
                // Cells are walked row by row, left to right, so viewStrings must follow the same
                // order.
                cells.ElementAt(i).Text = viewStrings.ElementAt(i);
            }
        }

        private IEnumerable<ICellData> CellsInRange(DiscreteRect range)
        {
            return TakeSubsequence(AllRows, range.Top, range.Bottom).SelectMany(
                row => TakeSubsequence(row.AllCells, range.Left, range.Right));
        }

        public static IEnumerable<T> TakeSubsequence<T>(IEnumerable<T> sequence, int fromIdx, int toIdx)
        {
            if(DebugTools.AssertNotNull(sequence).Passed && DebugTools.DevAssert(0 <= fromIdx && fromIdx <= toIdx).Passed)
                return sequence.Skip(fromIdx).Take(toIdx + 1 - fromIdx);

            return Enumerable.Empty<T>();
        }

        public void ClearCellContent(IReadonlyCellData cellData)
        {
            if (DebugTools.AssertNotNull(cellData).Failed)
                return;

            // Looked up by position, so the cell that gets cleared is the model's own cell at that
            // row and column.
            var cell = GetCellAt(cellData.Row, cellData.Column);
            if(DebugTools.AssertNotNull(cell).Passed)
                cell.Clear();
        }

        /// <summary>
        /// Trims the whitespaces at the beginning and ending of the text containment in unit cells.
        /// </summary>
        public void TrimWhitespacesInUnitCells()
        {
            _topRow.UnitCells.Each(unitCell => unitCell.Text = unitCell.Text.Trim());
        }

        #endregion
    }
}
