using System;
using System.Collections.Generic;
using System.Linq;
using Valbeza.EquationEditor.View;

namespace Valbeza.Controls.InputControls
{
    /// <summary>
    /// A row keeps its cells in column order: the cell at position i must have Column i and this
    /// row's index. Cell 0 is the static first cell, and a row never drops below two cells.
    /// </summary>
    public abstract class ComboBoxRow : IComboBoxRow
    {
        private readonly List<CellData> _cells;

        protected ComboBoxRow(int rowIndex, int count)
        {
            // Requires rowIndex >= 0 and count >= 2. For example, count 3 creates empty cells at
            // columns 0, 1 and 2.
            if (DebugTools.DevAssert(rowIndex >= 0 && count >= 2 /* at least static first cell and one movable cell*/).Failed) return;
            _cells = new List<CellData>(count);
            count.Times(colIndex => AddCell(new CellData(String.Empty, rowIndex, colIndex)));
        }

        /// <summary>
        /// A row has a constant (static) first cell
        /// </summary>
        protected ICellData FirstCell
        {
            get
            {
                if (DebugTools.DevAssert(CellCount > 0).Failed) return null;
                return _cells[0];
            }
        }

        /// <summary>
        /// Get all cells.
        /// </summary>
        public IEnumerable<ICellData> AllCells => _cells;

        /// <summary>
        /// Get all cells except the first cell.
        /// </summary>
        protected IEnumerable<ICellData> AllButFirstCell
        {
            get
            {
                if (DebugTools.DevAssert(CellCount > 0).Failed) return Enumerable.Empty<ICellData>();
                // Skip is deferred, so the sequence reflects the list at the time it is
                // enumerated, not when this getter ran.
                IEnumerable<ICellData> allButFirstCell = _cells.Skip(1);
                return allButFirstCell;
            }
        }

        /// <summary>
        /// Get the number of cell in a row (ComboBoxRow)
        /// </summary>
        public int CellCount => _cells.Count;

        /// <summary>
        /// Check that the rowIndex and the column index of the cells are OK
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <returns></returns>
        public bool IsValid(int rowIndex)
        {
            // Example: columns 0,1,2 in row 1 are valid for rowIndex 1. After RemoveCellAt(1) they
            // read 0,2 and fail until renumbered, because removing and inserting never update
            // Column.
            int index = 0;
            foreach (CellData cellData in _cells)
            {
                if (cellData.Row != rowIndex || cellData.Column != index) return false;
                index++;
            }

            return true;
        }

        /// <summary>
        /// Removes the last cell of the collection..
        /// Make sure the max and min count are not reached before calling this function.
        /// </summary>
        internal void RemoveLastCell()
        {
            // At two cells the removal is skipped, keeping the static cell plus one movable cell.
            if (DebugTools.DevAssert(CellCount > 2).Passed)
                _cells.RemoveLast();
        }

        /// <summary>
        /// Removes the cellData in the index position from the row.
        /// Make sure the max and min count are not reached before calling this function.
        /// </summary>
        /// <param name="index"></param>
        internal void RemoveCellAt(int index)
        {
            if (DebugTools.DevAssert(CellCount > 2 && 0 <= index && index < CellCount).Passed)
                _cells.RemoveAt(index);
        }

        /// <summary>
        /// Add cell to the end of the collection.
        /// Make sure the max count is not reach before calling this function.
        /// </summary>
        /// <param name="cellData"></param>
        internal void AddCell(CellData cellData)
        {
            if (DebugTools.AssertNotNull(cellData).Passed)
                _cells.Add(cellData);
        }

        /// <summary>
        /// Insert a new cell in the index position
        /// </summary>
        internal void InsertCell(int index, CellData cellData)
        {
            if (DebugTools.AssertNotNull(cellData).Passed)
            {
                // index may equal CellCount, which appends.
                if (DebugTools.DevAssert(0 <= index && index <= CellCount).Passed)
                    _cells.Insert(index, cellData);
            }
        }

        internal ICellData GetCellAt(int index)
        {
            // Out-of-range indexes return null instead of throwing.
            if (0 > index || index >= CellCount) return null;
            return _cells[index];
        }
    }
}
