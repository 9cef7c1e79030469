/*
 * A combo box row made of one read-only name cell and a sequence of read-only value cells, with an
 * editable display name and change notifications.
 */
using Valbeza.EquationEditor.View;
using System.Collections.Generic;
using System.ComponentModel;

namespace Valbeza.Controls.InputControls;

public interface INameValuesRow : IComboBoxRow, INotifyPropertyChanged
{
    IReadonlyCellData NameCell { get; }

    IEnumerable<IReadonlyCellData> ValueCells { get; }

    string DisplayName { get; set; }
}
