/*
 * One table row with a name cell, its value cells, and a settable label that the view model fills
 * before display.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Valbeza.EquationEditor.View;

namespace Valbeza.Controls.ComboBoxInputControl
{
    public interface INameValuesRow : IComboBoxRow, INotifyPropertyChanged
    {
        IReadonlyCellData NameCell { get; }

        IEnumerable<IReadonlyCellData> ValueCells { get; }

        string DisplayName { get; set; }
    }
}
