/*
 * Base for one table row: an ordered list of cells in which the first cell has a special role and
 * the rest are data cells. The list order must match each cell's Column, and every cell's Row must
 * equal the row's table index, which IsValid checks. The add, insert and remove methods here do
 * not rewrite positions, so the table model shifts them after each change. Removal always leaves
 * at least two cells in a row.
 */
using System.Collections.Generic;

namespace Valbeza.Controls.ComboBoxInputControl
{
    public abstract class ComboBoxRow : IComboBoxRow
    {
        private readonly List<CellData> _cells;

        protected ComboBoxRow(int rowIndex, int count)
        {
            // A row needs at least two cells; each new row starts with count empty cells numbered
            // 0 to count-1 in row rowIndex.
            if (DebugTools.DevAssert(rowIndex >= 0 && count >= 2).Failed)
            {
                return;
            }

            _cells = new List<CellData>(count);
            count.Times(colIndex => AddCell(new CellData(string.Empty, rowIndex, colIndex)));
        }

        protected ICellData FirstCell
        {
            get
            {
                if (!DebugTools.DevAssert(CellCount > 0).Passed)
                {
                    return null;
                }
                return _cells[0];
            }
        }

        public IEnumerable<ICellData> AllCells => _cells;

        protected IEnumerable<ICellData> AllButFirstCell
        {
            get
            {
                if (!DebugTools.DevAssert(CellCount > 0).Passed)
                {
                    return System.Linq.Enumerable.Empty<ICellData>();
                }
                var allButFirst = System.Linq.Enumerable.Skip(_cells, 1); // Skip Returns an empty collection if source contains fewer elements than the amount of elements being skipped
                return allButFirst;
            }
        }

        public int CellCount => _cells.Count;

        /// <summary>
        /// For row 2 with three cells, this passes only if the cells read (2,0), (2,1), (2,2) in
        /// list order.
        /// </summary>
        public bool IsValid(int rowIndex)
        {
            int columnIndex = 0;
            foreach (var cell in _cells)
            {
                if (cell.Row != rowIndex || cell.Column != columnIndex)
                {
                    return false;
                }
                columnIndex++;
            }
            return true;
        }

        internal void RemoveLastCell()
        {
            // At least two cells remain: a three-cell row can drop one, a two-cell row cannot.
            if (DebugTools.DevAssert(CellCount > 2).Passed)
            {
                _cells.RemoveLast();
            }
        }

        internal void RemoveCellAt(int index)
        {
            if (DebugTools.DevAssert(CellCount > 2 && 0 <= index && index < CellCount).Passed)
            {
                _cells.RemoveAt(index);
            }
        }

        internal void AddCell(CellData cellData)
        {
            if (DebugTools.AssertNotNull(cellData).Passed)
            {
                _cells.Add(cellData);
            }
        }

        internal void InsertCell(int index, CellData cellData)
        {
            // index may equal CellCount, which appends the cell at the end.
            if (DebugTools.AssertNotNull(cellData).Passed && DebugTools.DevAssert(0 <= index && index <= CellCount).Passed)
            {
                _cells.Insert(index, cellData);
            }
        }

        internal ICellData GetCellAt(int index)
        {
            // Out-of-range indexes give null without raising an assertion.
            if (0 > index || index >= CellCount)
            {
                return null;
            }
            return _cells[index];
        }
    }
}
