/*
 * A table row pairing a name cell with value cells. It adds a DisplayName property that raises
 * PropertyChanged, so bindings update when the name changes. The cell views come from the first
 * cell and the remaining cells of ComboBoxRow, and are also exposed through the read-only
 * interface types.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Valbeza.Controls.InputControls.EditableComboBox.UserInterface
{
    public class NameValuesRow : ComboBoxRow, INameValuesRow, INotifyPropertyChanged
    {

        /// <summary>
        /// nameof yields the literal "DisplayName", so the notified name stays in step with the
        /// property if it is renamed.
        /// </summary>
        public const string DisplayNameValue = nameof(DisplayName);
        private string _displayName = string.Empty;

        public NameValuesRow(int rowIndex, int columns) : base(rowIndex, columns)
        {
        }

        public string DisplayName
        {
            get
            {
                return _displayName;
            }
            set
            {
                // Ordinal string comparison, so assigning an equal value raises no notification
                // and bindings are not refreshed needlessly.
                if (_displayName != value)
                {
                    _displayName = value;
                    OnPropertyChanged(DisplayNameValue);
                }
            }
        }

        #region INameValuesRow implementation
        public ICellData NameCell => this.FirstCell;

        public IEnumerable<ICellData> ValueCells => this.AllButFirstCell;

        // Explicit implementation of covariant properties
        Valbeza.EquationEditor.View.IReadonlyCellData INameValuesRow.NameCell => this.NameCell;
        IEnumerable<Valbeza.EquationEditor.View.IReadonlyCellData> INameValuesRow.ValueCells => this.ValueCells;

        #endregion

        #region INotifyPropertyChanged implementation

        /// <summary>
        /// Implementation of INotifyPropertyChanged
        /// </summary>
        public event PropertyChangedEventHandler? PropertyChanged;

        /// <summary>
        ///  Used to notify observers (typically binding clients) that a property value has changed
        /// </summary>
        /// <param name="propertyName"></param>
        protected virtual void OnPropertyChanged([CallerMemberName] string? propertyName = null)
        {
            // With no subscribers the event is null and nothing is raised.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

    }
}
