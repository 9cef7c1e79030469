/*
 * Wraps a visual combo box node for automation. It reads the table's size, titles, units and
 * values, either as S-expressions or as display strings, and it drives the drop-down, the
 * selection and edit mode. Row and column checks go through DebugTools.DevAssert, and an index out
 * of range makes the title and unit lookups return null. The row-and-column value lookups pass
 * their indices straight to ComboBoxData without that check.
 */
using System.Windows;
using Valbeza.Controls.InputControls;
using Valbeza.EquationEditor.Tree;
using Valbeza.EquationEditor.View;
using Valbeza.FunctionalitiesLimitation;


namespace Valbeza.SpiritAutomation
{
    public class ComboBoxInputControlApi : VisualNodeApi
    {
        private readonly IVisualComboBoxControlNode _comboBoxNode;

        /// <summary>
        /// Valid means 0 &lt;= columnIndex &lt; NumberOfColumns. With 3 columns, index 3 fails the
        /// second test and the callers return null instead of indexing.
        /// </summary>
        private bool ColumnIndexIsValid(int columnIndex)
        {
            return DebugTools.DevAssert(0 <= columnIndex && columnIndex < NumberOfColumns).Passed;
        }

        private bool RowIndexIsValid(int rowIndex)
        {
            return DebugTools.DevAssert(0 <= rowIndex && rowIndex < NumberOfRows).Passed;
        }

        public ComboBoxInputControlApi(IVisualComboBoxControlNode comboBoxNode)
        {
            _comboBoxNode = comboBoxNode;
        }

        public int NumberOfRows => _comboBoxNode.ComboBoxData.Rows;
        public int NumberOfColumns => _comboBoxNode.ComboBoxData.Cols;
        public int SelectedIndex => _comboBoxNode.ComboBoxData.SelectedRowId;
        public string GetControlPrefix => _comboBoxNode.ComboBoxData.TableTitle;
        public bool IsEditorFrameVisible => _comboBoxNode.IsEditorFrameVisible;

        /// <summary>
        /// Titles are indexed by row. For example, with 4 rows, rowIndex -1 or 4 returns null, and
        /// 0 to 3 return a title.
        /// </summary>
        public string GetRowItemNameById(int rowIndex)
        {
            if (!RowIndexIsValid(rowIndex)) return null;
            return _comboBoxNode.ComboBoxData.Titles[rowIndex];
        }

        public string GetUnitSExpressionForColumnId(int unitIdx)
        {
            if (!ColumnIndexIsValid(unitIdx)) return null;
            return _comboBoxNode.ComboBoxData.Units[unitIdx].SExpression;
        }

        /// <summary>
        /// Both indices go straight to GetValueByRowCol with no local range check; the same cell
        /// can also be read as a display string with GetValueUiStringByRowCol.
        /// </summary>
        public string GetValueSExpressionByRowCol(int rowIdx, int columnIdx)
        {
            return _comboBoxNode.ComboBoxData.GetValueByRowCol(rowIdx, columnIdx).SExpression;
        }

        public string GetUnitUiStringForColumnId(int unitIdx)
        {
            if (!ColumnIndexIsValid(unitIdx)) return null;
            // The same unit read by GetUnitSExpressionForColumnId is turned into its on-screen
            // text here.
            return MathNodeToStringTransformer.TransformToUnitViewString( _comboBoxNode.ComboBoxData.Units[unitIdx]);
        }

        public string GetValueUiStringByRowCol(int rowIdx, int columnIdx)
        {
            return MathNodeToStringTransformer.TransformToValueViewString(
                _comboBoxNode.ComboBoxData.GetValueByRowCol(rowIdx, columnIdx));
        }

        public bool IsDropDownOpen => _comboBoxNode.IsDropDownOpen;

        public string GetSelectedDisplayedText => _comboBoxNode.GetSelectedDisplayedText;

        public void SetSelectedIndex(int index)
        {
            _comboBoxNode.SetSelectedIndex(index);
        }

        /// <summary>
        /// Sets IsDropDownOpen only when it is currently false, so calling this on an open
        /// drop-down changes nothing.
        /// </summary>
        public void OpenDropDown()
        {
            if (!IsDropDownOpen)
            {
                _comboBoxNode.IsDropDownOpen = true;
            }
        }

        public void OpenEditingMode()
        {
            // The node is cast to IInputElement to serve as the command target, so it must
            // implement that interface or the cast throws.
            var wrapper = new InputBindingFunctionalityCommandWrapper(EditableComboBoxCommands.OpenEditingMode);
            wrapper.Execute(null, (IInputElement)_comboBoxNode);
        }

        public bool IsEditModeActive => _comboBoxNode.IsEditModeActive;

        public EditableComboBoxVisualTableApi EditableComboBoxTable
        {
            // Each read builds a new wrapper around the node's current table, so callers should
            // not rely on getting the same instance twice.
            get => new EditableComboBoxVisualTableApi(_comboBoxNode.EditableComboBoxTable);
        }
    }
}
