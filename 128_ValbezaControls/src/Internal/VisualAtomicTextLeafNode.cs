using Valbeza.EquationEditor.View;

namespace Valbeza.Controls.Internal
{
    /// <summary>
    /// A leaf shown as one piece of text the caret cannot enter: a collapsed matrix, shown by its
    /// size.
    /// </summary>
    internal class VisualAtomicTextLeafNode : VisualTextNode, IVisualAtomicTextLeafNode
    {
    }

    /// <summary>
    /// The editor of an atomic leaf: the caret beside it.
    /// </summary>
    internal class VisualAtomicTextLeafEditor : VisualMathNodeEditor<VisualAtomicTextLeafNode>, IVisualAtomicTextLeafEditor
    {
        public VisualAtomicTextLeafEditor(VisualAtomicTextLeafNode node, VisualMathRegionNode region)
            : base(node, region)
        {
            ShowDefaultCaret(Direction.Right);
        }

        protected override void OnCaretColorChanged(System.Drawing.Color color)
        {
        }

        protected override void UpdateCaretBlinking()
        {
        }
    }
}
