/*
 * Adapts a ComboBoxTableModel for binding by loading rows from a data adapter, building a display
 * name for each row and republishing the rows and selected index with change notifications.
 * LoadFrom updates the table model and then calls RefreshDataItems. RefreshDataItems reads the
 * model's selected index before it replaces DataItems, then writes that index back.
 * RefreshInProgress is true only while those two properties are being reset.
 * CreatedEditableViewModel passes the same table model to the editable view model.
 */
using System.Collections.Generic;
using System.Linq;
using Valbeza.EquationEditor.Tree;

namespace Valbeza.Controls.InputControls;

public class ComboBoxViewModel : ComboBoxViewModelBase, IComboBoxViewModel
{
    private int _selectedRowNumber;
    private IEnumerable<INameValuesRow> _dataItems = null!;
    private bool _refreshInProgress;

    public ComboBoxViewModel() : base(new ComboBoxTableModel())
    {
        DataItems = TableModel.NameValuesRows;
    }

    public string TableTitle => TableModel.TableTitle;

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
            // The model is written even when the index is unchanged, but a notification is raised
            // only on a real change.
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
            if (value == _refreshInProgress)
            {
                return;
            }

            _refreshInProgress = value;
            OnPropertyChanged(nameof(RefreshInProgress));
        }
    }

    public void LoadFrom(IComboBoxInputControlDataAdapter data)
    {
        TableModel.UpdateComboBoxTable(data);
        RefreshDataItems();
    }
    
    public void RefreshDataItems()
    {
        // Captured before DataItems is replaced so the same row can be selected again afterwards.
        var selectedIndex = TableModel.SelectedNameValuesRowIndex;
        // When every row has an empty name, the first value cell supplies the label. For example,
        // title "Size" and a row with values "10","20" gives "Size: 10".
        var isUsingFirstValueAsName = TableModel
            .NameValuesRows
            .All(row => row.NameCell.Text.IsNullOrEmpty());

        TableModel.NameValuesRows.Each(nameValuesRow =>
        {
            var nameCellText = isUsingFirstValueAsName
                ? nameValuesRow.ValueCells.First().Text
                : nameValuesRow.NameCell.Text;

            var nameSeparatorText = TableTitle.IsNotEmpty() 
                ? ": "
                : string.Empty;
            
            nameValuesRow.DisplayName = TableTitle + nameSeparatorText + nameCellText;
        });        
        
        // Refreshes must not nest, because the flag would be cleared early by the inner call.
        DebugTools.DevAssert(!RefreshInProgress);

        try
        {
            RefreshInProgress = true;
            // ToList gives DataItems a new list instance on every refresh.
            DataItems = TableModel.NameValuesRows.ToList();
            SelectedRowIndex = selectedIndex;
        }
        finally
        {
            // Reset in finally so the flag cannot stay set if a setter throws.
            RefreshInProgress = false;
        }
    }

    public EditableComboBoxViewModel CreatedEditableViewModel() => new(TableModel);
}
