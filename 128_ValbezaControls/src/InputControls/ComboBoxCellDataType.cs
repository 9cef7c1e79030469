namespace Valbeza.Controls.InputControls
{
    /// <summary>
    /// What a cell of the combo box's table holds: the table's title, a column's unit, or a value.
    /// </summary>
    public enum ComboBoxCellDataType
    {
        Title,
        Unit,
        Value
    }
}
