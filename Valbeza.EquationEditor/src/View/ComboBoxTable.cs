using System;
using Valbeza.Controls.Core;

namespace Valbeza.EquationEditor.View
{
    /// <summary>
    /// A cell of the combo box's table, as the table shows it.
    /// </summary>
    public interface IReadonlyCellData
    {
        int Row { get; }

        int Column { get; }

        string Text { get; }

        bool IsEmpty();
    }

    /// <summary>
    /// The model of the table the user edits a combo box in: its cells, by row and column (flat
    /// indexes run row by row), and the selected cells.
    /// </summary>
    public interface IEditableComboBoxViewModel
    {
        int Rows { get; }

        int Columns { get; }

        int CellCount { get; }

        IReadonlyCellData GetCellAt(int row, int column);

        /// <summary>
        /// Selects the cells between two flat indexes.
        /// </summary>
        void CreateSelection(int from, int to);
    }

    /// <summary>
    /// The table the user edits a combo box in.
    /// </summary>
    public interface IEditableComboBoxVisualTable
    {
        IEditableComboBoxViewModel ViewModel { get; }

        bool IsActive { get; }

        /// <summary>
        /// The first and last selected cells, as flat indexes.
        /// </summary>
        Tuple<int, int> SelectedCells { get; }

        IMathFormat GetCellFormatAt(int row, int column);
    }

    /// <summary>
    /// The view model of a combo box control.
    /// </summary>
    public interface IComboBoxViewModelBase
    {
    }

    /// <summary>
    /// Where the caret of an input control's editor is.
    /// </summary>
    public enum CaretStateValues
    {
        /// <summary>
        /// Before the control.
        /// </summary>
        Initial,

        /// <summary>
        /// Inside the control, at its start.
        /// </summary>
        Root,

        /// <summary>
        /// Inside the control, at its end.
        /// </summary>
        Final,

        /// <summary>
        /// After the control.
        /// </summary>
        Past
    }
}
