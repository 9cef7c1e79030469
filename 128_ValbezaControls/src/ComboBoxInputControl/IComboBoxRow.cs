/*
 * Row shapes for the combo box table: each row reports its cell count and its validity at an
 * index, and the top row adds title and unit cells.
 */
using System.Collections.Generic;
using Valbeza.EquationEditor.View;

namespace Valbeza.Controls.ComboBoxInputControl
{
    public interface IComboBoxRow
    {
        int CellCount { get; }

        bool IsValid(int rowIndex);
    }

    internal interface IComboBoxTopRow : IComboBoxRow
    {
        IReadonlyCellData TableTitleCell { get; }
        IEnumerable<IReadonlyCellData> UnitCells { get; }
    }
}
