/*
 * Builds its own ComboBoxTableModel and acts as the bindable view model of a combo box. LoadFrom
 * pushes input data into the table model and then calls RefreshDataItems, which labels each row
 * and publishes the rows again as a new list. Selection is written through to the table model, and
 * RefreshInProgress is true while the list is replaced and the selection is restored.
 */
using System.Collections.Generic;
using System.Linq;
using Valbeza.Controls.Core;
using Valbeza.EquationEditor.Tree;
using Valbeza.EquationEditor.View;

namespace Valbeza.Controls.ComboBoxInputControl
{
    public class ComboBoxViewModel : ComboBoxViewModelBase, IComboBoxViewModel
    {
        private int _selectedRowNumber;

        private IEnumerable<INameValuesRow> _dataItems;
        private bool _refreshInProgress;

        public ComboBoxViewModel() : base(new ComboBoxTableModel())
        {
            DataItems = TableModel.NameValuesRows;
        }

        public string TableTitle 
            => TableModel.TableTitle;

        public IEnumerable<INameValuesRow> DataItems 
        {
            get => _dataItems;
            private set
            {
                _dataItems = value;
                OnPropertyChanged(nameof(DataItems));
            }
        }
     
        public int SelectedRowIndex 
        {
            get => _selectedRowNumber;
            set
            {
                // The table model is updated even when the value is unchanged; only the
                // notification is skipped.
                TableModel.SelectedNameValuesRowIndex = value;
                if (_selectedRowNumber != value)
                {
                    _selectedRowNumber = value;
                    OnPropertyChanged(nameof(SelectedRowIndex));
                }
            }
        }

        public bool RefreshInProgress
        {
            get => _refreshInProgress;
            private set
            {
                if (value == _refreshInProgress) return;
                _refreshInProgress = value;
                OnPropertyChanged(nameof(RefreshInProgress));
            }
        }

        public void LoadFrom(IComboBoxInputControlData data)
        {
            TableModel.UpdateComboBoxTable(data);
            RefreshDataItems();
        }

        public void RefreshDataItems()
        {
            // Captured before DataItems is replaced so the same index can be set again afterwards.
            int selectedRow = TableModel.SelectedNameValuesRowIndex;
            // If every row has an empty name, each row is labelled by its first value cell
            // instead.
            bool isUsingFirstValueAsName = TableModel.NameValuesRows.All(row => row.NameCell.Text.IsNullOrEmpty());

            TableModel.NameValuesRows.Each((INameValuesRow nameValuesRow) => 
            {
                string itemName = isUsingFirstValueAsName 
                    ? nameValuesRow.ValueCells.First().Text 
                    : nameValuesRow.NameCell.Text;
                // With title "Steel" and name "A" the label is "Steel: A"; with an empty title it
                // is just "A".
                nameValuesRow.DisplayName = TableTitle + (TableTitle.IsNotEmpty() ? ": " : string.Empty) + itemName;
            });

            // Refreshes must not nest; the finally block clears the flag even if restoring the
            // selection throws.
            DebugTools.DevAssert(!RefreshInProgress);
            
            try
            {
                RefreshInProgress = true;
                // ToList gives a new list instance on each refresh.
                DataItems = TableModel.NameValuesRows.ToList();
                SelectedRowIndex = selectedRow;
            }
            finally
            {
                RefreshInProgress = false;
            }
        }

        public EditableComboBoxViewModel CreatedEditableViewModel()
        {
            // The editable view model gets this same table model instance, not a copy.
            return new EditableComboBoxViewModel(base.TableModel);
        }
    }
}
