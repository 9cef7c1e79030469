/*
 * A header row for the editable combo box table: its first cell holds the table title, and every
 * later cell is a unit cell.
 */
using System.Collections.Generic;

namespace Valbeza.Controls.InputControls.EditableComboBox.UserInterface
{

    public class ComboBoxTopRow : ComboBoxRow, IComboBoxTopRow
    {
        /// <summary>
        /// Passes 0 as the first base argument, the same slot where NameValuesRow passes its row
        /// index, so this row sits at the top.
        /// </summary>
        public ComboBoxTopRow(int count) : base(0, count)
        {

        }

        #region IComboBoxTopRow implementation
        public ICellData TableTitleCell => this.FirstCell;
        public IEnumerable<ICellData> UnitCells => this.AllButFirstCell;

        // Explicit implementation of covariant properties
        Valbeza.EquationEditor.View.IReadonlyCellData IComboBoxTopRow.TableTitleCell => this.TableTitleCell;
        IEnumerable<Valbeza.EquationEditor.View.IReadonlyCellData> IComboBoxTopRow.UnitCells => this.UnitCells;
        #endregion
    }
}
