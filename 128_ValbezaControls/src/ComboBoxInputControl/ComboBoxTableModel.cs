/*
 * Keeps a combo box's editable table: row 0 is a top row whose first cell is the title and whose
 * other cells are units, and each later row holds a name cell followed by value cells, one per
 * unit. Rows and columns can be inserted and removed, and each such change renumbers the Row or
 * Column of the cells it displaces so positions keep matching list order. UpdateComboBoxTable
 * reloads all text from control data, and the range methods read and write rectangular blocks of
 * cells in row-major order. A selected table row index is kept beside the cells.
 */
using Valbeza.EquationEditor.Tree;
using Valbeza.EquationEditor.View;
using System.Collections.Generic;
using System.Linq;

namespace Valbeza.Controls.ComboBoxInputControl
{
    public partial class ComboBoxTableModel : IComboBoxTableModel
    {
        private int _columns;
        private int _selectedRowIndex;
        private readonly ComboBoxTopRow _topRow;
        /// <summary>
        /// Only name rows are stored here; table row r sits at list position r-1 because the top
        /// row takes row 0.
        /// </summary>
        private readonly List<NameValuesRow> _nameValuesRows;

        /// <summary>
        /// A table needs a title/units row plus one name row, and a name column plus one value
        /// column, so the public default is the 2×2 minimum.
        /// </summary>
        public ComboBoxTableModel()
            : this(2, 2)
        {
        }

        private ComboBoxTableModel(int rows, int columns)
        {
            if (DebugTools.DevAssert(rows >= 2 && columns >= 2).Failed)
            {
                return;
            }

            Columns = columns;
            _topRow = new ComboBoxTopRow(Columns);
            _nameValuesRows = new List<NameValuesRow>(rows);
            // Name rows start at table row 1; for the default size exactly one name row is
            // created.
            for (int rowIndex = 1; rowIndex < rows; rowIndex++)
            {
                _nameValuesRows.Add(new NameValuesRow(rowIndex, Columns));
            }
        }

        public int Rows => _nameValuesRows.Count + 1;

        public int Columns
        {
            get
            {
                return _columns;
            }
            private set
            {
                if (DebugTools.DevAssert(value > 0).Passed)
                {
                    _columns = value;
                }
            }
        }

        public string TableTitle
        {
            get
            {
                return _topRow.TableTitleCell.Text;
            }
            private set
            {
                if (DebugTools.AssertNotNull(_topRow.TableTitleCell).Passed)
                {
                    _topRow.TableTitleCell.Text = value;
                }
            }
        }

        public int SelectedTableRowIndex
        {
            get
            {
                return _selectedRowIndex;
            }
            set
            {
                if (value == _selectedRowIndex)
                {
                    return;
                }
                if (DebugTools.DevAssert(0 <= value && value < Rows).Passed)
                {
                    _selectedRowIndex = value;
                }
            }
        }

        public int SelectedNameValuesRowIndex
        {
            get
            {
                // Maps the table index to a name-row index: table row 3 gives 2, and both table
                // rows 0 and 1 give 0, so a selected top row reads as the first name row. Setting
                // 0 selects table row 1.
                return System.Math.Max(SelectedTableRowIndex - 1, 0);
            }
            set
            {
                SelectedTableRowIndex = value + 1;
            }
        }

        public IEnumerable<ComboBoxRow> AllRows
        {
            get
            {
                // The top row comes first, so a row's position in this sequence equals its table
                // row index, which AreCellPositionsValid and CellsInRange depend on.
                return EnumerableExtensions.Yield<ComboBoxRow>(_topRow).Concat(_nameValuesRows);
            }
        }

        public IEnumerable<IReadonlyCellData> UnitsForValueColumns => _topRow.UnitCells;

        public IEnumerable<INameValuesRow> NameValuesRows => _nameValuesRows;

        public IEnumerable<IReadonlyCellData> GetColumnCells(int columnIndex)
        {
            if (!DebugTools.DevAssert(0 <= columnIndex && columnIndex < Columns).Failed)
            {
                // One cell per row, top row first; the query is deferred, so it reflects the rows
                // as they are when it is enumerated.
                var results = AllRows.Select(row => row.GetCellAt(columnIndex));
                return results;
            }
            return Enumerable.Empty<IReadonlyCellData>();
        }

        IReadonlyCellData IComboBoxTableModel.GetCellAt(int rowIdx, int colIdx)
        {
            return GetCellAt(rowIdx, colIdx);
        }

        private ICellData GetCellAt(int rowIdx, int colIdx)
        {
            if (!DebugTools.DevAssert(0 <= rowIdx && rowIdx < Rows && 0 <= colIdx && colIdx < Columns).Passed)
            {
                return null;
            }

            // Table row 0 is the top row; any other row r is read from name-row list position r-1.
            if (rowIdx == 0)
            {
                return _topRow.GetCellAt(colIdx);
            }
            return _nameValuesRows[rowIdx - 1].GetCellAt(colIdx);
        }

        public void UpdateComboBoxTable(IComboBoxInputControlData data)
        {
            if (DebugTools.AssertNotNull(data).Failed || DebugTools.AssertNotNull(AllRows).Failed)
            {
                return;
            }
            var dataRowsList = data.GroupByRows;
            // The top row adds one to the number of name groups and the title column adds one to
            // the number of units: three groups with two units give a 4×3 table.
            var newRows = dataRowsList.Count + 1;
            var newCols = data.Units.Count + 1;
            if (DebugTools.DevAssert(newRows >= 2 && newCols >= 2).Failed)
            {
                return;
            }

            // The loops below index data.Units and each group's values by cell position, so the
            // table is resized to the data before any text is written.
            UpdateTableSize(newRows, newCols);
            TableTitle = data.TableTitle;
            _topRow.UnitCells.EachWithIndex((idx, cell) =>
            {
                cell.Text = data.Units[idx];
            });
            _nameValuesRows.EachWithIndex((rowIndex, row) =>
            {
                row.NameCell.Text = dataRowsList[rowIndex].Item1;
                row.ValueCells.EachWithIndex((columnIndex, cell) =>
                {
                    cell.Text = dataRowsList[rowIndex].Item2[columnIndex];
                });
            });
            // data.SelectedValueRow counts name rows, so 0 selects table row 1.
            SelectedNameValuesRowIndex = data.SelectedValueRow;
            // The full consistency check runs only in debug builds.
            if (DebugTools.IsDebug)
            {
                DebugTools.DevAssert(IsValid());
            }
        }

        private bool IsValid()
        {
            // Every row must hold exactly Columns cells, the selected index must point inside the
            // table, and each cell's stored position must match where it sits.
            return Rows >= 2 && Columns >= 2
                             && 0 <= SelectedTableRowIndex && SelectedTableRowIndex < Rows
                             && AllRows.All(row => row.CellCount == Columns)
                             && AreCellPositionsValid();
        }

        private bool AreCellPositionsValid()
        {
            int rowIndex = 0;
            foreach (var row in AllRows)
            {
                if (!row.IsValid(rowIndex++))
                {
                    return false;
                }
            }
            return true;
        }

        public IEnumerable<ICellData> InsertRow(int rowIndex, Direction direction)
        {
            if (DebugTools.DevAssert(0 <= rowIndex && rowIndex < Rows).Failed)
            {
                return Enumerable.Empty<ICellData>();
            }
            if (DebugTools.DevAssert(!(direction == Direction.Up && rowIndex == 0)).Failed)
            {
                return Enumerable.Empty<ICellData>();
            }
            DebugTools.DevAssert(direction == Direction.Up || direction == Direction.Down);
            // Down inserts below the given table row, Up at it: from table row 2, Down gives a new
            // table row 3 and Up gives a new row 2.
            int index = rowIndex + (direction == Direction.Down ? 1 : 0);
            var newNameValuesRow = new NameValuesRow(index, Columns);
            // The new row is built already numbered index and goes to list position index-1.
            _nameValuesRows.Insert(index - 1, newNameValuesRow);

            // Skipping index list entries passes over the new row and every row above it;
            // inserting at table row 2 leaves list positions 0 and 1 alone and adds one to the Row
            // of every cell in later rows.
            UpdateCellsPositionForShiftedNameValuesRows(index,
                cell => { cell.Row += 1; } );
            return newNameValuesRow.AllCells;
        }

        public bool CanRemoveRow(int rowIndex)
        {
            // The top row is never removable and at least one name row must stay, so Rows must
            // exceed 2.
            return 0 < rowIndex && rowIndex < Rows && Rows > 2;
        }

        public bool RemoveRow(int index)
        {
            if (DebugTools.DevAssert(CanRemoveRow(index)).Failed)
            {
                return false;
            }
            var actualIndex = index - 1;
            _nameValuesRows.RemoveAt(actualIndex);
            // Rows that followed the removed one move up by one: removing table row 2 leaves list
            // position 0 as it is and decrements the Row of every cell after it.
            UpdateCellsPositionForShiftedNameValuesRows(actualIndex, cell => cell.Row -= 1);
            // If the removed row was the selected last row, the selection moves to the new last
            // row; any other selection index is left unchanged.
            if (_selectedRowIndex >= Rows)
            {
                _selectedRowIndex = Rows - 1;
            }

            return true;
        }

        private void UpdateCellsPositionForShiftedNameValuesRows(int numOfUnchangedRows, System.Action<ICellData> updateCellPosition)
        {
            _nameValuesRows.Skip(numOfUnchangedRows).Each(row =>
            {
                row.AllCells.Each(updateCellPosition);
            });
        }

        public IEnumerable<ICellData> InsertColumn(int columnIndex, Direction direction)
        {
            if (DebugTools.DevAssert(0 <= columnIndex && columnIndex < Columns).Failed)
            {
                return Enumerable.Empty<ICellData>();
            }
            if (DebugTools.DevAssert(!(direction == Direction.Left && columnIndex == 0)).Failed)
            {
                return Enumerable.Empty<ICellData>();
            }
            DebugTools.DevAssert(direction == Direction.Right || direction == Direction.Left);
            // Right inserts after the given column, Left at it; column 0 refuses a Left insert, so
            // the title and name column stays first.
            int index = columnIndex + (direction == Direction.Right ? 1 : 0);
            var newColumnCellArray = new List<ICellData>(Rows);
            int rowIdx = 0;
            foreach (var row in AllRows)
            {
                var newCell = new CellData(string.Empty, rowIdx, index);
                newColumnCellArray.Add(newCell);
                row.InsertCell(index, newCell);
                // Cells after the inserted one move right: inserting at column 1 of a three-column
                // row turns old columns 1 and 2 into 2 and 3.
                UpdateShiftedCellsColumnPosition(row.AllCells, index + 1, cell => { cell.Column += 1; });
                rowIdx++;
            }

            // Columns is raised only after every row has received its new cell.
            Columns++;
            return newColumnCellArray;
        }

        public bool CanRemoveColumn(int columnIndex)
        {
            // Column 0 holds the title and names and is never removable; at least one value column
            // must stay.
            return 0 < columnIndex && columnIndex < Columns && Columns > 2;
        }

        public bool RemoveColumn(int index)
        {
            if (DebugTools.DevAssert(CanRemoveColumn(index)).Failed)
            {
                return false;
            }
            foreach (var row in AllRows)
            {
                row.RemoveCellAt(index);
                // After the removal, the cell now at index and every later one lose one from
                // Column.
                UpdateShiftedCellsColumnPosition(row.AllCells, index, cell => cell.Column -= 1);
            }
            Columns--;
            return true;
        }

        private void UpdateShiftedCellsColumnPosition(IEnumerable<ICellData> rowCells, int numOfUnchangedColumns, System.Action<ICellData> updateCellColumnPosition)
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
            // The strings must match the range cell for cell: a 2×3 range needs six strings, first
            // row first.
            if (!DebugTools.DevAssert(viewStrings != null && cells.Count == viewStrings.Count).Passed)
            {
                return;
            }
            for (int i = 0; i < viewStrings.Count; i++)
            {
                cells.ElementAt(i).Text = viewStrings.ElementAt(i);
            }
        }

        private IEnumerable<ICellData> CellsInRange(DiscreteRect range)
        {
            // Top to Bottom and Left to Right are inclusive, and cells come row by row, left to
            // right; UpdateCellsInRangeValues pairs strings with cells in this order.
            return TakeSubsequence(AllRows, range.Top, range.Bottom)
                .SelectMany(row => TakeSubsequence(row.AllCells, range.Left, range.Right));
        }

        public static IEnumerable<T> TakeSubsequence<T>(IEnumerable<T> sequence, int fromIdx, int toIdx)
        {
            if (!DebugTools.AssertNotNull(sequence).Failed &&
                !DebugTools.DevAssert(0 <= fromIdx && fromIdx <= toIdx).Failed)
            {
                // Inclusive bounds: fromIdx 1 and toIdx 3 skip one element and take three; a range
                // running past the end yields fewer elements.
                return sequence.Skip(fromIdx).Take(toIdx + 1 - fromIdx);
            }
            return Enumerable.Empty<T>();
        }

        public void ClearCellContent(IReadonlyCellData cellData)
        {
            if (DebugTools.AssertNotNull(cellData).Failed)
            {
                return;
            }
            // The cell is found by its own Row and Column, so those must be current for the right
            // cell to be cleared.
            var cell = GetCellAt(cellData.Row, cellData.Column);
            if (DebugTools.AssertNotNull(cell).Passed)
            {
                cell.Clear();
            }
        }

        public void TrimWhitespacesInUnitCells()
        {
            _topRow.UnitCells.Each(unitCell =>
            {
                // Only unit cells are trimmed; the title, name and value cells keep their
                // whitespace.
                unitCell.Text = unitCell.Text.Trim();
            });
        }
    }
}
