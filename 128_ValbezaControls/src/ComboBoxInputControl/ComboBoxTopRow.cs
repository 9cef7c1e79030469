/*
 * Table row 0: its first cell holds the table title and the remaining cells hold the units of the
 * value columns, exposed as writable cells and, through the interface, as read-only ones.
 */
using Valbeza.EquationEditor.View;
using System.Collections.Generic;

namespace Valbeza.Controls.ComboBoxInputControl
{
    public class ComboBoxTopRow : ComboBoxRow, IComboBoxTopRow
    {
        public ComboBoxTopRow(int count)
            : base(0, count)
        {}

        public ICellData TableTitleCell => FirstCell;

        public IEnumerable<ICellData> UnitCells => AllButFirstCell;

        IReadonlyCellData IComboBoxTopRow.TableTitleCell => TableTitleCell;

        IEnumerable<IReadonlyCellData> IComboBoxTopRow.UnitCells => UnitCells;
    }
}
