using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Valbeza.Controls.Core;
using Valbeza.EquationEditor.View;
using Valbeza.Matrices;
using Valbeza.Wpf;

namespace Valbeza.Controls.InputControls
{
    /// <summary>
    /// The view model of the table the user edits a combo box in: the cells of the combo box's
    /// table model, row by row (the top row holds the title and the units, each row below a name
    /// and its values), the selected row, the selected block of cells, and the edits of rows,
    /// columns and cells.
    /// </summary>
    public class EditableComboBoxViewModel : ViewModelBase, IEditableComboBoxViewModel
    {
        private readonly ComboBoxTableModel _tableModel;
        private Tuple<int, int> _selectedCells;
        private double _midPointBetweenFirstAndSecondRow;
        private double _midPointBetweenFirstAndSecondColumn;
        private Size _tableSize;
        private Size _placeHolderBoxSize;

        public EditableComboBoxViewModel(ComboBoxTableModel tableModel)
        {
            _tableModel = tableModel;
        }

        /// <summary>
        /// Cells were added (a row or a column).
        /// </summary>
        public event Action<IEnumerable<ICellData>> CellsAdded;

        /// <summary>
        /// Rows from, to (inclusive) were deleted; the flag tells whether editing finished with it.
        /// </summary>
        public event Action<int, int, bool> RowsDeleted;

        public event Action<int, int, bool> ColumnsDeleted;

        public static bool IsTitleCell(int row, int column) => row == 0 && column == 0;

        public static bool IsUnitCell(int row, int column) => row == 0 && column > 0;

        public int Rows => _tableModel.Rows;

        public int Columns => _tableModel.Columns;

        public int CellCount => Rows * Columns;

        public IEnumerable<ICellData> AllCells => _tableModel.AllRows.SelectMany(row => row.AllCells).ToList();

        public IReadonlyCellData GetCellAt(int row, int column) => ((IComboBoxTableModel)_tableModel).GetCellAt(row, column);

        public int SelectedTableRowIndex
        {
            get => _tableModel.SelectedTableRowIndex;
            set
            {
                _tableModel.SelectedTableRowIndex = value;
                OnPropertyChanged();
            }
        }

        #region Selection

        /// <summary>
        /// The first and last selected cells as flat indexes, or null.
        /// </summary>
        public Tuple<int, int> SelectedCells
        {
            get => _selectedCells;
            private set
            {
                _selectedCells = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(AreThereSelectedCells));
            }
        }

        public bool AreThereSelectedCells => _selectedCells != null;

        public void CreateSelection(int from, int to)
        {
            SelectedCells = Tuple.Create(from, to);
        }

        public void ClearSelection()
        {
            if (_selectedCells != null)
            {
                SelectedCells = null;
            }
        }

        private DiscreteRect RangeOf(int from, int to) => DiscreteRect.FromCellIndexes(from, to, Columns);

        public bool AreAllSelectedCellsEmpty(int from, int to) => _tableModel.AreAllSelectedCellsEmpty(RangeOf(from, to));

        /// <summary>
        /// Deletes the selected rows when whole rows are selected, else the selected columns when
        /// whole columns are, else (and always when asked to clear only) empties the cells.
        /// </summary>
        public void RemoveOrClearSelectedCells(int from, int to, bool clearOnly = false)
        {
            var range = RangeOf(from, to);
            ClearSelection();
            if (!clearOnly && range.Left == 0 && range.Right == Columns - 1 && CanDeleteRow(range.Top) && CanDeleteRow(range.Bottom)
                && Rows - (range.Bottom - range.Top + 1) >= ComboBoxTableConstants.MinimumRowsNum)
            {
                DeleteRows(range.Top, range.Bottom, false);
            }
            else if (!clearOnly && range.Top == 0 && range.Bottom == Rows - 1 && CanDeleteColumn(range.Left) && CanDeleteColumn(range.Right)
                && Columns - (range.Right - range.Left + 1) >= ComboBoxTableConstants.MinimumColumnsNum)
            {
                DeleteColumns(range.Left, range.Right, false);
            }
            else
            {
                _tableModel.ClearSelectedCellsContent(range);
            }
        }

        #endregion

        #region Rows, columns and cells

        public bool InsertRow(IReadonlyCellData cell, Direction direction)
        {
            var added = _tableModel.InsertRow(cell.Row, direction).ToList();
            if (added.Count == 0)
            {
                return false;
            }
            CellsAdded?.Invoke(added);
            return true;
        }

        public bool InsertColumn(IReadonlyCellData cell, Direction direction)
        {
            var added = _tableModel.InsertColumn(cell.Column, direction).ToList();
            if (added.Count == 0)
            {
                return false;
            }
            CellsAdded?.Invoke(added);
            return true;
        }

        public bool CanDeleteRow(int row) => _tableModel.CanRemoveRow(row);

        public bool CanDeleteColumn(int column) => _tableModel.CanRemoveColumn(column);

        public void DeleteRows(int from, int to, bool isFinishedEditingMode = false)
        {
            RowsDeleted?.Invoke(from, to, isFinishedEditingMode);
            for (int row = to; row >= from; row--)
            {
                _tableModel.RemoveRow(row);
            }
        }

        public void DeleteColumns(int from, int to, bool isFinishedEditingMode = false)
        {
            ColumnsDeleted?.Invoke(from, to, isFinishedEditingMode);
            for (int column = to; column >= from; column--)
            {
                _tableModel.RemoveColumn(column);
            }
        }

        public void ClearCellContent(IReadonlyCellData cell) => _tableModel.ClearCellContent(cell);

        /// <summary>
        /// Ends the editing of the table: the units lose their surrounding blanks.
        /// </summary>
        public void FinishEditing()
        {
            ClearSelection();
            _tableModel.TrimWhitespacesInUnitCells();
        }

        /// <summary>
        /// Text is pasted into value cells only: a title or a unit is typed.
        /// </summary>
        public void TextBox_CanPaste(ComboBoxCellDataType cellDataType, CanExecuteRoutedEventArgs args)
        {
            args.CanExecute = cellDataType == ComboBoxCellDataType.Value && Clipboard.ContainsText();
            args.Handled = true;
        }

        /// <summary>
        /// Pastes the clipboard's text (tab-separated columns, one line a row) into the cells from
        /// the cell pasted into, as far as the table reaches.
        /// </summary>
        public void TextBox_OnPaste(ICellData cell, ComboBoxCellDataType cellDataType)
        {
            if (cellDataType != ComboBoxCellDataType.Value || !Clipboard.ContainsText())
            {
                return;
            }
            var lines = Clipboard.GetText().Replace("\r\n", "\n").TrimEnd('\n').Split('\n');
            int bottom = Math.Min(Rows - 1, cell.Row + lines.Length - 1);
            int right = Math.Min(Columns - 1, cell.Column + lines.Max(line => line.Split('\t').Length) - 1);
            var texts = new List<string>();
            for (int row = cell.Row; row <= bottom; row++)
            {
                var values = lines[row - cell.Row].Split('\t');
                for (int column = cell.Column; column <= right; column++)
                {
                    texts.Add(column - cell.Column < values.Length ? values[column - cell.Column] : string.Empty);
                }
            }
            _tableModel.UpdateCellsInRangeValues(new DiscreteRect(cell.Row, cell.Column, bottom, right), texts);
        }

        #endregion

        #region Layout the table reports

        public double MidPointBetweenFirstAndSecondRow
        {
            get => _midPointBetweenFirstAndSecondRow;
            set
            {
                _midPointBetweenFirstAndSecondRow = value;
                OnPropertyChanged();
            }
        }

        public double MidPointBetweenFirstAndSecondColumn
        {
            get => _midPointBetweenFirstAndSecondColumn;
            set
            {
                _midPointBetweenFirstAndSecondColumn = value;
                OnPropertyChanged();
            }
        }

        public Size TableSize
        {
            get => _tableSize;
            set
            {
                _tableSize = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The size of the box an empty cell shows, from the math font at the screen's scale.
        /// </summary>
        public Size PlaceHolderBoxSize
        {
            get => _placeHolderBoxSize;
            private set
            {
                _placeHolderBoxSize = value;
                OnPropertyChanged();
            }
        }

        public void UpdatePlaceHolderBoxSize(DpiScale dpi)
        {
            var text = new FormattedText("x", System.Globalization.CultureInfo.CurrentUICulture, FlowDirection.LeftToRight,
                new Typeface(FontConstants.DefaultMathFontFamily, FontStyles.Normal, FontWeights.Normal, FontStretches.Normal), FontConstants.DefaultMathFontSizeInPoints.PointsToDips(), Brushes.Black, dpi.PixelsPerDip);
            PlaceHolderBoxSize = new Size(text.Width, text.Baseline);
        }

        #endregion
    }
}
