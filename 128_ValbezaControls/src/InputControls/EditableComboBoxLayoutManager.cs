/*
 * Table layout manager for the editable combo box; it clones through its copy constructor and
 * treats decimal-column measurement as a debug assertion.
 */
using Valbeza.Controls.Core;
using System.Collections.Generic;
using System.Windows.Controls;

namespace Valbeza.Controls.InputControls
{
  internal class EditableComboBoxLayoutManager : TableLayoutManager
  {
    public EditableComboBoxLayoutManager()
    {
    }

    public EditableComboBoxLayoutManager(EditableComboBoxLayoutManager other) : base(other)
    {
    }

    /// <summary>
    /// Goes through the copy constructor so a clone keeps this runtime type.
    /// </summary>
    public override object Clone() =>
      new EditableComboBoxLayoutManager(this);

    protected override MaxMatrixWidth[] CalcMaxDecimalPerColumn(IList<LayoutMetrics> cellsInfo, UIElementCollection cellsContent, int rows)
    {
      // Raises a debug assertion whenever reached, then returns default entries, one per child
      // element.
      DebugTools.FailAssertion(null);
      return new MaxMatrixWidth[cellsContent.Count];
    }

  }

}
