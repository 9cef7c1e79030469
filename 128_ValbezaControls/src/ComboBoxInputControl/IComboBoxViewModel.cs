/*
 * Bindable surface of the combo box view model: the rows to show, the title, the selected row, and
 * whether a refresh is running.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Valbeza.EquationEditor.View;

namespace Valbeza.Controls.ComboBoxInputControl
{
    public interface IComboBoxViewModel : IComboBoxViewModelBase, INotifyPropertyChanged
    {
        IEnumerable<INameValuesRow> DataItems { get; }

        string TableTitle { get; }

        int SelectedRowIndex { get; }

        bool RefreshInProgress { get; }
    }
}
