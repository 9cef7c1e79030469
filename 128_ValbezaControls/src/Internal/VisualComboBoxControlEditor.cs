/*
 * Editor for a combo-box input control node; both constructors only forward to the input-control
 * editor base, which supplies the border, caret, caret blinking and caret-state navigation.
 */
using System.Windows;
using Valbeza.EquationEditor.Tree.Navigation;

namespace Valbeza.Controls.Internal
{
    internal class VisualComboBoxControlEditor : VisualInputControlEditor, EquationEditor.View.IVisualComboBoxControlEditor
    {
        public VisualComboBoxControlEditor(VisualComboBoxControlNode editNode, VisualMathRegionNode region)
            : base(editNode, region)
        {
        }

        public VisualComboBoxControlEditor(VisualComboBoxControlNode editNode, FrameworkElement adornedElement, VisualMathRegionNode region)
            : base(editNode, adornedElement, region)
        {
        }
    }
}
