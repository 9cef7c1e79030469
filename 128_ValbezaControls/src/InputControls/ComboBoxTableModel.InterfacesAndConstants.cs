using Valbeza.Calculation.Core;
using Valbeza.EquationEditor.Tree;
using Valbeza.EquationEditor.View;
using System.Collections.Generic;
using System.ComponentModel;

namespace Valbeza.Controls.InputControls
{
    public static class ComboBoxTableConstants
    {
        /// <summary>
        /// Combo box rows can be just the label with the unit, but the table will never be shorter than 2 rows and this
        /// empty one will be filtered out.
        /// </summary>
        public const int MinimumRowsNum = 2;
        /// <summary>
        /// Combo box rows always have at least 2 columns, one for label another with unit.
        /// </summary>
        public const int MinimumColumnsNum = 2;
    }

    public interface IComboBoxRow
    {
        int CellCount { get; }

        /// <summary>
        /// Check if I string in row at index rowIndex is a valid
        /// </summary>
        /// <param name="rowIndex">One based index of the column to check.</param>
        /// <returns></returns>
        bool IsValid(int rowIndex);
    }

    /// <summary>
    /// Combo box control table.
    /// </summary>
    public interface IComboBoxTableModel
    {
        string TableTitle { get; }

        int SelectedNameValuesRowIndex { get; }

        IEnumerable<IReadonlyCellData> UnitsForValueColumns { get; }

        IEnumerable<INameValuesRow> NameValuesRows { get; }

        IReadonlyCellData GetCellAt(int rowIdx, int colIdx);
    }

    /// <summary>
    /// Editable cell of the combo box table.
    /// </summary>
    public interface ICellData : IReadonlyCellData, INotifyPropertyChanged
    {
        /// <summary>
        /// These new members hide the getters inherited from IReadonlyCellData and add setters.
        /// Code holding only IReadonlyCellData still sees Text, Row and Column as read-only.
        /// </summary>
        new string Text { get; set; }

        new int Row { get; set; }

        new int Column { get; set; }

        void Clear();
    }

    /// <summary>
    /// Interpretation of the combo box table.
    /// </summary>
    internal interface IComboBoxTopRow : IComboBoxRow
    {
        /// <summary>
        /// Always present.  First cell is the title cell.
        /// </summary>
        IReadonlyCellData TableTitleCell { get; }

        IEnumerable<IReadonlyCellData> UnitCells { get; }
    }
}
