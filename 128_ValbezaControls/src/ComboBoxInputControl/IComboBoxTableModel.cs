/*
 * Read-only view of the combo box table: title, selected row, unit cells for the value columns,
 * name-and-values rows, and cell lookup by position.
 */
using System.Collections.Generic;
using Valbeza.EquationEditor.View;

namespace Valbeza.Controls.ComboBoxInputControl
{
    public interface IComboBoxTableModel
    {
        string TableTitle { get; }
        
        int SelectedNameValuesRowIndex { get; }

        IEnumerable<IReadonlyCellData> UnitsForValueColumns { get; }

        IEnumerable<INameValuesRow> NameValuesRows { get; }

        IReadonlyCellData GetCellAt(int rowIdx, int colIdx);
    }
}
