using Valbeza.Controls.InputControls.EditableComboBox.UserInterface;

namespace Valbeza.Controls.InputControls
{
    public partial class ComboBoxTableModel
    {
        /// <summary>
        /// Gives the table the number of rows (the top row and the name values rows) and columns
        /// (the name column and the value columns): rows and columns are added or removed at the
        /// end, with empty cells.
        /// </summary>
        private void UpdateTableSize(int rows, int columns)
        {
            while (_nameValuesRows.Count > rows - 1)
            {
                _nameValuesRows.RemoveAt(_nameValuesRows.Count - 1);
            }
            while (_nameValuesRows.Count < rows - 1)
            {
                _nameValuesRows.Add(new NameValuesRow(_nameValuesRows.Count + 1, Columns));
            }
            while (Columns < columns)
            {
                InsertColumn(Columns - 1, Direction.Forward);
            }
            while (Columns > columns)
            {
                RemoveColumn(Columns - 1);
            }
        }
    }
}
