/*
 * Holds the ComboBoxTableModel shared by combo box view models and gives it back as
 * IComboBoxInputControlData through a private adapter. The adapter reads the model on every
 * property access, so each read of Units or GroupByRows builds new lists of cell texts from the
 * current rows rather than a snapshot taken when the adapter was made.
 */
using System;
using System.Linq;
using Valbeza.Controls.Core;
using Valbeza.EquationEditor.Tree;
using Valbeza.EquationEditor.View;

namespace Valbeza.Controls.ComboBoxInputControl
{
    public abstract class ComboBoxViewModelBase : ViewModelBase, IComboBoxViewModelBase
    {
        protected ComboBoxTableModel TableModel { get; }

        protected ComboBoxViewModelBase(ComboBoxTableModel tableModel)
        {
            TableModel = tableModel;
        }

        /// <summary>
        /// Returns the current table in the same shape that LoadFrom accepts.
        /// </summary>
        internal IComboBoxInputControlData CreateComboBoxAdapter()
        {
            return new ComboBoxTableModelAdapter(TableModel);
        }

        private class ComboBoxTableModelAdapter : IComboBoxInputControlData
        {
            private readonly IComboBoxTableModel _comboBoxTableModel;

            public ComboBoxTableModelAdapter(IComboBoxTableModel comboBoxTableModel)
            {
                _comboBoxTableModel = comboBoxTableModel;
            }

            public System.Collections.Generic.IList<string> Units
            {
                get
                {
                    // One unit string per value column, in the model's order.
                    return _comboBoxTableModel.UnitsForValueColumns.Select(cell => cell.Text).ToList();
                }
            }

            public System.Collections.Generic.IList<System.ValueTuple<string, System.Collections.Generic.IList<string>>> GroupByRows
            {
                get
                {
                    // Each pair holds a row's name text and its value texts; an empty name stays
                    // empty here, unlike the display labels.
                    return _comboBoxTableModel.NameValuesRows.Select(row => new System.ValueTuple<string, System.Collections.Generic.IList<string>>(
                            row.NameCell.Text, (System.Collections.Generic.IList<string>)row.ValueCells.Select(cell => cell.Text).ToList())).ToList();
                }
            }

            public string TableTitle
            {
                get
                {
                    return _comboBoxTableModel.TableTitle;
                }
            }

            public int SelectedValueRow
            {
                get
                {
                    return _comboBoxTableModel.SelectedNameValuesRowIndex;
                }
            }
        }
    }
}
