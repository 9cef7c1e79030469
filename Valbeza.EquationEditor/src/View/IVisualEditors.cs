using System.Windows;

namespace Valbeza.EquationEditor.View
{
    /// <summary>
    /// The editor of a displayed node: the adornment that shows the caret or the selection on it
    /// while the user edits it.
    /// </summary>
    public interface IVisualMathNodeEditor
    {
        void GetFocus();

        void Remove();
    }

    public interface IVisualUnaryEditor : IVisualMathNodeEditor
    {
        /// <summary>
        /// Shows the operator as selected, or not.
        /// </summary>
        void SelectOperator(bool selected);
    }

    public interface IVisualBinaryOperatorNodeEditor : IVisualMathNodeEditor
    {
    }

    public interface IVisualVariantLineBinaryOperatorNodeEditor : IVisualBinaryOperatorNodeEditor
    {
    }

    public interface IVisualMultiLineWrappingBinaryOperatorNodeEditor : IVisualBinaryOperatorNodeEditor
    {
    }

    public interface IVisualOutfixNodeEditor : IVisualMathNodeEditor
    {
    }

    public interface IVisualPairNaryNodeEditor : IVisualMathNodeEditor
    {
    }

    public interface IVisualLeafOperatorEditor : IVisualMathNodeEditor
    {
    }

    public interface IVisualPlaceholderNodeEditor : IVisualMathNodeEditor
    {
    }

    public interface IVisualSymbolicEvaluationNodeEditor : IVisualMathNodeEditor
    {
    }

    public interface IVisualEvalNodeEditor : IVisualBinaryOperatorNodeEditor
    {
    }

    public interface IVisualInputControlEditor : IVisualMathNodeEditor
    {
    }

    public interface IVisualComboBoxControlEditor : IVisualInputControlEditor
    {
    }

    public interface IVisualAtomicTextLeafEditor : IVisualMathNodeEditor
    {
    }

    /// <summary>
    /// The editor of a node whose text the user types: its caret and its selection.
    /// </summary>
    public interface IVisualTextNodeEditor : IVisualMathNodeEditor
    {
        int CaretPosition { get; set; }

        void SetSelection(int start, int end);

        void UnsetSelection();
    }

    public interface IVisualIdNodeEditor : IVisualTextNodeEditor
    {
    }

    /// <summary>
    /// The editor that scopes an operand to replace its operator.
    /// </summary>
    public interface IVisualScoper : IVisualMathNodeEditor
    {
    }

    /// <summary>
    /// Highlights the nodes of a selection.
    /// </summary>
    public interface IVisualMathNodeHighlighter
    {
        double Opacity { set; }
    }

    /// <summary>
    /// A node that gives the rectangle its selection is highlighted in.
    /// </summary>
    public interface IHighlightRectProvider
    {
        Rect HighlightRect();
    }

    /// <summary>
    /// An element that can keep undo and redo from running while it has the keyboard.
    /// </summary>
    public interface ICanBlockUndoRedo
    {
        bool BlockUndoRedo { get; }
    }

    /// <summary>
    /// An element whose adornment can keep the focus.
    /// </summary>
    public interface ICanBlockFocus
    {
        bool IsAdornerFocused { get; }
    }
}
