/*
 * Declares how an equation's display is made: one group of methods returns the display for each
 * kind of node, typed by the interface that node's shape needs, and a second group returns the
 * editor for a display. The parameter types tie the two groups together, so a display's return
 * type decides which editor creators accept it, while creators that take a plain IVisualMathNode
 * accept any display.
 */
using Valbeza.EquationEditor.Tree;

namespace Valbeza.EquationEditor.View
{
    /// <summary>
    /// Makes the displays of math nodes and the editors of the displays; the equation builds its
    /// display through it.
    /// </summary>
    public interface IVisualFactory
    {
        IVisualMathNode CreateEmptyEvalResult();
        /// <summary>
        /// CreateTextNode, CreateNumericNode and CreateStringNode all return IVisualTextNode, so
        /// CreateTextEditor accepts each of them.
        /// </summary>
        IVisualTextNode CreateTextNode();
        IVisualTextNode CreateNumericNode();
        /// <summary>
        /// Returns IVisualIdNode, the one type CreateIdentifierEditor takes.
        /// </summary>
        IVisualIdNode CreateIdNode();
        IVisualTextNode CreateStringNode();
        IVisualLimitSideNode CreateLimitSideNode();
        IVisualMathNode CreateComboBoxControl();
        /// <summary>
        /// Among the display creators, only this one, CreateSingleLineBinaryBase,
        /// CreateBiLinearBinaryNode and CreateIfNode are given tree data; the rest take no argument
        /// or only symbol settings.
        /// </summary>
        IVisualMathNode CreateInputControl(MathNode mathNode);
        IVisualMathNode CreateSingleLineBinaryBase(MathNodeDescriptor descriptor);
        /// <summary>
        /// The symbol and its margin are passed in, so one creator serves every inline binary
        /// operator; CreateInlineUnaryNode does the same for unary operators and adds the isPrefix
        /// flag.
        /// </summary>
        IVisualBinaryOperatorNode CreateInlineBinaryNode(char symbol, SymbolMargin margin);
        IVisualBinaryOperatorNode CreateBiLinearBinaryNode(MathNode biLinearNode);
        IVisualUnaryOperatorNode CreateInlineUnaryNode(char symbol, SymbolMargin margin, bool isPrefix);
        IVisualBinaryOperatorNode CreateDivNode();
        IVisualBinaryOperatorNode CreateExponentNode();
        IVisualBinaryOperatorNode CreateSubscriptNode();
        IVisualUnaryOperatorNode CreateTransposeNode();
        IVisualBinaryOperatorNode CreateMatrixRowNode();
        IVisualBinaryOperatorNode CreateMatrixColNode();
        /// <summary>
        /// The row and column content creators return outfix displays, so both CreateOutfixEditor
        /// and CreateMatrixEditor accept them.
        /// </summary>
        IVisualOutfixNode CreateMatrixRowContentNode();
        IVisualOutfixNode CreateMatrixColContentNode();
        IVisualMathNode CreateIntegralNode();
        IVisualMathNode CreateDerivativeNode();
        IVisualMathNode CreatePartialDerivativeNode();
        IVisualMathNode CreateSummationNode();
        IVisualMathNode CreateProductNode();
        IVisualMathNode CreateStepRangeNode();
        IVisualMathNode CreateVectorizationNode();
        IVisualMathNode CreateConjugateNode();
        IVisualBinaryOperatorNode CreateArgSeparatorNode();
        IVisualMathNode CreateEvaluationNode();
        IVisualMathNode CreateDefinitionNode();
        IVisualMathNode CreateSymbolicEvaluationNode();
        IVisualOutfixNode CreateGroupingNode();
        IVisualOutfixNode CreateAbsoluteValueNode();
        IVisualOutfixNode CreateDeterminate();
        IVisualMathNode CreateNthRootNode();
        IVisualPlaceholderNode CreatePlaceholderNode();
        IVisualApply CreateApply();
        IVisualMatrixNode CreateMatrixNode();
        /// <summary>
        /// Returns an atomic text leaf, the type CreateAtomicTextEditor takes.
        /// </summary>
        IVisualAtomicTextLeafNode CreateCollapsedMatrixNode();
        IVisualUnaryOperatorNode CreateProgramNode();
        IVisualUnaryOperatorNode CreateBodyNode();
        IVisualBinaryOperatorNode CreateWhileLoopNode();
        IVisualMathNode CreateForLoopNode();
        /// <summary>
        /// Returns a pair-nary display, the type CreatePairNaryEditor takes.
        /// </summary>
        IVisualPairNaryNode CreateIfNode(MathNode node);
        /// <summary>
        /// Break and continue share the leaf operator type that CreateLeafOperatorEditor takes.
        /// </summary>
        IVisualLeafOperatorNode CreateBreakNode();
        IVisualLeafOperatorNode CreateContinueNode();
        IVisualUnaryOperatorNode CreateReturnNode();
        IVisualMathNode CreateTryNode();
        IVisualMathNode CreateSymKeywordStackNode();
        IVisualMathNode CreateLimitNode();
        IVisualMathNode CreateGradientNode();

        /// <summary>
        /// The only editor creator with no display argument; every other one below takes the
        /// display it edits.
        /// </summary>
        IVisualScoper CreateScopingEditor();
        IVisualIdNodeEditor CreateIdentifierEditor(IVisualIdNode visual);
        IVisualTextNodeEditor CreateTextEditor(IVisualTextNode node);
        IVisualUnaryEditor CreateProgramEditor(IVisualMathNode visual);
        IVisualBinaryOperatorNodeEditor CreateLoopEditor(IVisualMathNode visual);
        IVisualOutfixNodeEditor CreateForLoopEditor(IVisualMathNode visual);
        IVisualLeafOperatorEditor CreateLeafOperatorEditor(IVisualLeafOperatorNode visual);
        IVisualOutfixNodeEditor CreateTryEditor(IVisualMathNode visual);
        IVisualPairNaryNodeEditor CreatePairNaryEditor(IVisualPairNaryNode visual);
        IVisualPlaceholderNodeEditor CreatePlaceholderEditor(IVisualPlaceholderNode node);
        /// <summary>
        /// Both binary editor creators accept any IVisualBinaryOperatorNode, including displays
        /// from CreateDivNode, CreateExponentNode, CreateWhileLoopNode and the matrix row and
        /// column creators. They differ in the editor type they return, and only this one takes
        /// isEditable.
        /// </summary>
        IVisualVariantLineBinaryOperatorNodeEditor CreateBinaryOperatorEditor(IVisualBinaryOperatorNode node, bool isEditable);
        IVisualMultiLineWrappingBinaryOperatorNodeEditor CreateBinaryWrappingOperatorEditor(IVisualBinaryOperatorNode node);
        /// <summary>
        /// IVisualComboBoxControlNode derives from IVisualInputControlNode, so a combo box display
        /// held by that type fits here too; CreateComboBoxControl itself returns a plain
        /// IVisualMathNode.
        /// </summary>
        IVisualInputControlEditor CreateInputControlEditor(IVisualInputControlNode visualInputControlNode);
        IVisualOutfixNodeEditor CreateOutfixEditor(IVisualOutfixNode node);
        IVisualOutfixNodeEditor CreateMatrixEditor(IVisualOutfixNode node);
        IVisualInputControlEditor CreateInputControlInputFieldEditor(IVisualMathNode node);
        IVisualAtomicTextLeafEditor CreateAtomicTextEditor(IVisualAtomicTextLeafNode node);
        IVisualUnaryEditor CreateRangedPrefixNodeEditor(IVisualMathNode node);
        IVisualSymbolicEvaluationNodeEditor CreateSymbolicEvaluationEditor(IVisualMathNode node);
        /// <summary>
        /// Accepts any unary operator display, such as those from CreateInlineUnaryNode,
        /// CreateTransposeNode, CreateProgramNode, CreateBodyNode and CreateReturnNode.
        /// </summary>
        IVisualUnaryEditor CreateUnaryEditor(IVisualUnaryOperatorNode node);
        IVisualOutfixNodeEditor CreateIntegralEditor(IVisualMathNode node);
        IVisualUnaryEditor CreateDerivativeEditor(IVisualMathNode node);
        IVisualOutfixNodeEditor CreateStepRangeEditor(IVisualMathNode node);
        IVisualUnaryEditor CreateVectorizationEditor(IVisualMathNode node);
        IVisualUnaryEditor CreateConjugateEditor(IVisualMathNode node);
        IVisualBinaryOperatorNodeEditor CreateNthRootEditor(IVisualMathNode node);
        /// <summary>
        /// Unlike the other editor creators, this one returns the base editor type.
        /// </summary>
        IVisualMathNodeEditor CreateLimitSideEditor(IVisualLimitSideNode visual);
        IVisualUnaryEditor CreateLimitEditor(IVisualMathNode node);
        IVisualUnaryEditor CreateGradientEditor(IVisualMathNode node);
    }
}
