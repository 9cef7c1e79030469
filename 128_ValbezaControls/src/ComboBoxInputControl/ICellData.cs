/*
 * An editable table cell that reports changes and stores its own row and column position.
 */
using System.ComponentModel;
using Valbeza.EquationEditor.View;

namespace Valbeza.Controls.ComboBoxInputControl
{
    public interface ICellData : IReadonlyCellData, INotifyPropertyChanged
    {
        string Text { get; set; }
        int Row { get; set; }
        int Column { get; set; }

        void Clear();
    }
}
