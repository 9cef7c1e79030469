/*
 * Table layout manager for the editable combo box table; Clone goes through the copy constructor
 * so the copy keeps this type.
 */
using Valbeza.Controls.Core;
using System.Collections.Generic;
using System.Windows.Controls;

namespace Valbeza.Controls.ComboBoxInputControl
{
    internal class EditableComboBoxLayoutManager : TableLayoutManager
    {
        public EditableComboBoxLayoutManager()
        {
        }

        public EditableComboBoxLayoutManager(EditableComboBoxLayoutManager other)
            : base(other)
        {
        }

        public override object Clone()
        {
            return new EditableComboBoxLayoutManager(this);
        }

        protected override MaxMatrixWidth[] CalcMaxDecimalPerColumn(IList<LayoutMetrics> cellsInfo, UIElementCollection cellsContent, int rows)
        {
            // Not expected to be called for this table: it fails an assertion and returns one
            // default entry per cell content element.
            DebugTools.FailAssertion();
            return new MaxMatrixWidth[cellsContent.Count];
        }
    }
}
