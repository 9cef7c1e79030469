/*
 * A table row from row 1 on: the first cell holds the row's name and the rest hold its values, one
 * per unit column. It also carries a DisplayName kept apart from the cells, with its own change
 * notification.
 */
using Valbeza.EquationEditor.View;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Valbeza.Controls.ComboBoxInputControl
{
    public class NameValuesRow : ComboBoxRow, INameValuesRow, INotifyPropertyChanged
    {
        /// <summary>
        /// Raised as the property name for DisplayName changes, so it must keep matching that
        /// property's name for bindings to pick the change up.
        /// </summary>
        public const string DisplayNameValue = "DisplayName";
        private string _displayName = string.Empty;

        public NameValuesRow(int rowIndex, int columns)
            : base(rowIndex, columns)
        {}

        public string DisplayName
        {
            get
            {
                return _displayName;
            }
            set
            {
                // Notifies only on an actual change; unlike cell text, null is stored as given.
                if (_displayName != value)
                {
                    _displayName = value;
                    OnPropertyChanged(DisplayNameValue);
                }
            }
        }

        public ICellData NameCell => FirstCell;

        public IEnumerable<ICellData> ValueCells => AllButFirstCell;

        IReadonlyCellData INameValuesRow.NameCell => NameCell;

        IEnumerable<IReadonlyCellData> INameValuesRow.ValueCells => ValueCells;

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName]string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
