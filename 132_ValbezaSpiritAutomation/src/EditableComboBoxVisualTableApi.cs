using System;
using System.Windows;
using System.Windows.Controls;
using Valbeza.Controls;
using Valbeza.Controls.InputControls;
using Valbeza.EquationEditor.View;
using Valbeza.Matrices;

namespace Valbeza.SpiritAutomation
{
    /// <summary>
    /// Allows to manipulate vblocks (unit, variable, matrix table).
    /// </summary>
    public class EditableComboBoxVisualTableApi : InputElementApi
    {
        #region Fields

        /// <summary>
        /// The same view is held both as the table interface and, in the base class and the command
        /// API, as a UIElement; the casts throw if the view is not a UIElement.
        /// </summary>
        private readonly IEditableComboBoxVisualTable _editableComboBoxView;
        private readonly EquationCommandsApi _equationCommandsApi;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public EditableComboBoxVisualTableApi(IEditableComboBoxVisualTable editableComboBoxView) : base((UIElement)editableComboBoxView)
        {
            _editableComboBoxView = editableComboBoxView;
            _equationCommandsApi = new EquationCommandsApi((UIElement)editableComboBoxView);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the nubmer of cells in the current combo box.
        /// </summary>
        public int CellCount => _editableComboBoxView.ViewModel.CellCount;

        /// <summary>
        /// Gets the nubmer of rows in the current combo box.
        /// </summary>
        public int Rows => _editableComboBoxView.ViewModel.Rows;

        /// <summary>
        /// Gets the nubmer of columns in the current combo box.
        /// </summary>
        public int Columns => _editableComboBoxView.ViewModel.Columns;

        /// <summary>
        /// Gets the text of the active cell, or null if there's no active cell.
        /// Active cell is the cell that contains the caret and therefore, could be edited. 
        /// Only one cell can be active at a time even though Cells Selection could contain more than one cells.
        /// </summary>
        public string ActiveCellText => ActiveCell?.Text;

        /// <summary>
        /// Gets the coordinate (row, column) of the active cell.
        /// If there's an active cell then returns for instance "1,0" (row=1, column=0), otherwise ",".
        /// Active cell is the cell that contains the caret and therefore, could be edited. 
        /// Only one cell can be active at a time even though Cells Selection could contain more than one cells.
        /// </summary>
        public string ActiveCellCoordinate => $"{ActiveCell?.Row},{ActiveCell?.Column}";

        /// <summary>
        /// Gets the active <see cref="IReadonlyCellData"/> cell or null if not availble.
        /// </summary>
        private IReadonlyCellData ActiveCell
        {
            get
            {
                // The active cell is found from whichever element has focus, so it is null when
                // focus is outside a cell text box.
                return EditableComboBoxVisualTable.GetCellDataFromTextBox(FocusedElement, out _);
            }
        }

        /// <summary>
        /// Gets the current caret position in the focused cell
        /// </summary>
        public int CaretPosition => !(FocusedElement is TextBox editTextBox) ? -1 : editTextBox.CaretIndex;

        /// <summary>
        /// Activity is taken from the combo box view, not from the base element's own state.
        /// </summary>
        public override bool IsActive => _editableComboBoxView.IsActive;

        #endregion

        #region Public Methods

        /// <summary>
        /// Deleting the region is not supported for a combo box.
        /// </summary>
        /// <exception cref="System.NotSupportedException"></exception>
        public override void DeleteRegion()
        {
            // Always throws; a combo box region cannot be removed through this API.
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Gets the text of the cell determined by row and column.
        /// </summary>
        /// <param name="row">Cell row</param>
        /// <param name="column">Cell column</param>
        /// <returns>text of cell</returns>
        public string GetCellTextAt(int row, int column)
        {
            // The cell is read from the view model directly, so it does not depend on focus or the
            // caret.
            return _editableComboBoxView.ViewModel.GetCellAt(row, column).Text;
        }

        /// <summary>
        /// Gets the <see cref="MathFormatPropertiesApi"/> format of the cell determined by row and column.
        /// </summary>
        /// <param name="row">Cell row</param>
        /// <param name="column">Cell column</param>
        /// <returns>A <see cref="MathFormatPropertiesApi"/> for a specific cell.</returns>
        public MathFormatPropertiesApi GetCellFormatAt(int row, int column)
        {
            return new MathFormatPropertiesApi(_editableComboBoxView.GetCellFormatAt(row, column));
        }

        /// <summary>
        /// Creates a new Row within a combobox that contains a matrix.
        /// If caret isn't inside a combobox that contains a matrix then no row are created.
        /// </summary>
        /// <param name="dir">The direction to add row, forward (default) will add the row after the current row, otherwise before</param>
        public void NewRow(Direction? dir = default)
        {
            // A null direction calls the command overload with no argument, leaving the default
            // direction to the command API.
            if (dir.HasValue)
            {
                _equationCommandsApi.NewRow(dir.Value);
                return;
            }
            _equationCommandsApi.NewRow();
        }

        /// <summary>
        /// Creates a new Column within a combobox that contains a matrix
        /// If caret isn't inside a combobox that contains a matrix then no column are created.
        /// </summary>
        /// <param name="dir">The direction to add column, forward (default) will add the column after the current row, otherwise before</param>
        public void NewColumn(Direction? dir = default)
        {
            // Same split as NewRow: only an explicit direction is passed on.
            if (dir.HasValue)
            {
                _equationCommandsApi.NewMatrixCol(dir.Value);
                return;
            }
            _equationCommandsApi.NewMatrixCol();
        }

        /// <summary>
        /// Deletes a Row within a combobox that contains a matrix
        /// If caret isn't inside a combobox that contains a matrix then nothing will be deleted.
        /// </summary>
        public void DeleteRow()
        {
            _equationCommandsApi.DeleteMatrixRow();
        }

        /// <summary>
        /// Deletes a Column within a combobox that contains a matrix
        /// If caret isn't inside a combobox that contains a matrix then nothing will be deleted.
        /// </summary>
        public void DeleteColumn()
        {
            _equationCommandsApi.DeleteMatrixCol();
        }

        /// <summary>
        /// clears all of the active matrix cell contents, or if no cell is active, the whole matrix
        /// row or column contents
        /// </summary>
        public void ClearCells()
        {
            _equationCommandsApi.ClearCells();
        }

        /// <summary>
        /// Moves the input position to next matrix cell
        /// </summary>
        public void MoveToNextTableCell()
        {
            _equationCommandsApi.MoveToNextMatrixCell();
        }

        /// <summary>
        /// Moves the input position to previouse matrix cell.
        /// </summary>
        public void MoveToPreviousTableCell()
        {
            _equationCommandsApi.MoveToPreviousMatrixCell();
        }

        /// <summary>
        /// Moves the input position to first matrix cell.
        /// </summary>
        public void MoveToRegionStart()
        {
            _equationCommandsApi.MoveToRegionStart();
        }

        /// <summary>
        /// Moves the input position to last matrix cell.
        /// </summary>
        public void MoveToRegionEnd()
        {
            _equationCommandsApi.MoveToRegionEnd();
        }


        /// <summary>
        /// Moves the focus from current combo box into next combo box or apply the content.
        /// </summary>
        public void Enter()
        {
            _equationCommandsApi.CarriageReturn();
        }

        /// <summary>
        /// Closes the combobox and resets the textbox content
        /// </summary>
        public void Escape()
        {
            // The close command is sent to the focused element, so it only reaches the combo box
            // while focus is inside it.
            EditableComboBoxCommands.CloseEditingMode.Execute(null, FocusedElement);
        }

        /// <summary>
        /// Gets the selected cells as a view struct.
        /// </summary>
        public CellsSelectionRect SelectedCells
        {
            get
            {
                // The view reports the selection as two flat cell indexes, which are split into
                // row and column using the current column count; for example, index 5 with 3
                // columns is row 1, column 2.
                var (first, second) = _editableComboBoxView.SelectedCells;
                return new CellsSelectionRect(
                    new TableCoordinate(MatrixHelper.RowOf(first, Columns), MatrixHelper.ColumnOf(first, Columns)),
                    new TableCoordinate(MatrixHelper.RowOf(second, Columns), MatrixHelper.ColumnOf(second, Columns)));
            }
        }

        /// <summary>
        /// Sets a selection of cells.
        /// </summary>
        /// <param name="selectionRect">A string that represents the <see cref="CellsSelectionRect"/></param>
        /// <example>selectionRect like: ((0,2),(1,0))</example>
        public void SelectCells(string selectionRect)
        {
            // A string that does not parse leaves the selection unchanged, without an error.
            var readonlyRect = CellsSelectionRect.Parse(selectionRect);
            if (readonlyRect.HasValue)
            {
                // Each coordinate is turned back into a flat index with the current column count,
                // the reverse of SelectedCells; row 1, column 0 with 3 columns gives 3.
                // Coordinates are not checked against Rows or Columns here.
                int from = MatrixHelper.IndexOf(readonlyRect.Value.FirstCoordinate.Row, readonlyRect.Value.FirstCoordinate.Column, Columns);
                int to = MatrixHelper.IndexOf(readonlyRect.Value.SecondCoordinate.Row, readonlyRect.Value.SecondCoordinate.Column, Columns);
                _editableComboBoxView.ViewModel.CreateSelection(from, to);
            }
        }
        #endregion
    }
}
