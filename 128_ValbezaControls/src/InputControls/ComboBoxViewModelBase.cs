/*
 * Holds the ComboBoxTableModel for the combo-box view models and exposes it as an
 * IComboBoxInputControlDataAdapter, the same type LoadFrom consumes. The private adapter
 * recomputes each property from the model on every read, so it reflects later model edits rather
 * than a snapshot.
 */
using System.Collections.Generic;
using System.Linq;
using Valbeza.Controls.Core;
using Valbeza.EquationEditor.Tree;
using Valbeza.EquationEditor.View;

namespace Valbeza.Controls.InputControls;

public abstract class ComboBoxViewModelBase : ViewModelBase, IComboBoxViewModelBase
{
    protected ComboBoxTableModel TableModel { get; }

    protected ComboBoxViewModelBase(ComboBoxTableModel tableModel)
    {
        TableModel = tableModel;
    }

    public IComboBoxInputControlDataAdapter CreateDataAdapter()
    {
        return new ComboBoxTableModelAdapter(TableModel);
    }

    private class ComboBoxTableModelAdapter : IComboBoxInputControlDataAdapter
    {
        private readonly IComboBoxTableModel _comboBoxTableModel;

        public ComboBoxTableModelAdapter(IComboBoxTableModel comboBoxTableModel)
        {
            _comboBoxTableModel = comboBoxTableModel;
        }

        public IList<string> Units => _comboBoxTableModel.UnitsForValueColumns.Select(
            cell => cell.Text
        ).ToList();

        /// <summary>
        /// Each row becomes its name cell text plus its value cell texts in column order. Empty
        /// names are passed on as they are, without the first-value substitution used for display.
        /// </summary>
        public IList<(string Name, IList<string> values)> GroupByRows
            => _comboBoxTableModel.NameValuesRows.Select(
                row => (
                    Name: row.NameCell.Text,
                    values: (IList<string>)row.ValueCells.Select(cell => cell.Text).ToList()
                )
            ).ToList();

        public string TableTitle => _comboBoxTableModel.TableTitle;

        /// <summary>
        /// The model's selected index is passed through unchanged.
        /// </summary>
        public int SelectedValueRow => _comboBoxTableModel.SelectedNameValuesRowIndex;
    }
}
